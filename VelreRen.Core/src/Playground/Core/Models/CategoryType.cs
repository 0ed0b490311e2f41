/*
 * Declares five category kinds; as enum members they get default values zero through four.
 */
namespace Playground.Core.Models
{
public enum CategoryType
{
    Categories,
    SubCategories,
    Tabs,
    More,
    ContactUs
}
}
