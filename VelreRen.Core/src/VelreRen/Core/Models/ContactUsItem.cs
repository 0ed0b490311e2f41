/*
 * Plain data holder for one contact entry: a type, a sort number, English and Arabic titles, short
 * and full URLs and an icon, with no change notifications.
 */
namespace VelreRen.Core.Models
{
   public class ContactUsItem
    {
        public string type { get; set; }
        public int sort { get; set; }
        public string titleEn { get; set; }
        public string titleAr { get; set; }
        public string shortUrl { get; set; }
        public string fullUrl { get; set; }
        public string icon { get; set; }
    }
}
