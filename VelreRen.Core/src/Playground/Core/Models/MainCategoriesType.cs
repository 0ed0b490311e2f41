/*
 * Enumerates the main category kinds; None comes first, so it is the enum's default value, zero.
 */
namespace Playground.Core.Models
{
public enum MainCategoriesType
{
    None,
    UAENationals,
    FreshGraduates,
    FeaturedJobs,
    PeopleofDetermination,
    Volunteers,
    HotJobs,
    Skilled,
    Scholarships,
    AllJobs,
    Categories,
    Employers
}
}
