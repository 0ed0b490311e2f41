/*
 * One menu entry holding an id, a label, an icon string and a target URL.
 */
namespace AppBussinessEntities.Model
{
    public class MenuItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        public string Url { get; set; }
    }
}
