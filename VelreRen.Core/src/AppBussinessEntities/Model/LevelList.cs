/*
 * Pairs a facet level number with its display name.
 */
namespace AppBussinessEntities.Model
{
    public class LevelList
    {
        public int level { get; set; }

        public string name { get; set; }
    }
}
