/*
 * Describes one menu entry: display text, image and font names, a service address and flags, plus
 * a category that GetFilter turns into a job search filter. GetFilter builds a new
 * RequisitionFilter on each call. It sets only the members that the MainCategoriesType case
 * chooses, so the rest keep whatever RequisitionFilter gives them by default. The Categories and
 * Employers cases read Number as a comma separated list of ids.
 */
using AppBussinessEntities.Model;
using System.Collections.Generic;

namespace Playground.Core.Models
{
    public class MenuModel
    {
        public bool IsDetailAvailable { get; set; } = true;

        public bool ServiceCallEnabled { get; set; } = true;

        public string ServiceUrl { get; set; }

        public string Title { get; set; }
        public string SubTitle { get; set; }

        public string ImageName { get; set; }

        public string FontName { get; set; }

        public bool IsWebPageOpen { get; set; }
        /// <summary>
        /// Comma separated ids, read only by GetFilter in the Categories and Employers cases; it
        /// must be non-null there, since Split is called on it directly.
        /// </summary>
        public string Number { get; set; }
        public CategoryType CategoryName { get; set; }
        public MainCategoriesType MainCategoriesType { get; set; }

        public RequisitionFilter GetFilter()
        {
            RequisitionFilter requisitionFilter = new RequisitionFilter();

            // The switch picks exactly one case; cases do not fall through or combine, so a menu
            // entry maps to a single kind of filter.
            switch (MainCategoriesType)
            {
                case MainCategoriesType.FeaturedJobs:
                    requisitionFilter.OnlyFeaturedJob = CodeTypeStatus.Yes;
                    break;

                case MainCategoriesType.FreshGraduates:
                    requisitionFilter.Filter = CodeTypeStatus.FreshGraduates;
                    break;

                case MainCategoriesType.HotJobs:
                    requisitionFilter.Filter = CodeTypeStatus.UrgentJob;
                    break;

                case MainCategoriesType.PeopleofDetermination:
                    requisitionFilter.ForPeopleOfDetermination = CodeTypeStatus.Yes;
                    break;

                case MainCategoriesType.Scholarships:
                    requisitionFilter.Filter = CodeTypeStatus.Scholarship;
                    break;

                case MainCategoriesType.Skilled:
                    requisitionFilter.Filter = CodeTypeStatus.Experienced;
                    break;

                case MainCategoriesType.UAENationals:
                    requisitionFilter.Filter = CodeTypeStatus.UAENationality;
                    break;

                case MainCategoriesType.Volunteers:
                    requisitionFilter.Filter = CodeTypeStatus.Volunteer;
                    break;

                // Each id becomes one RequisitionField; for Number "12,34" JobField gets two
                // entries, "12" and "34". Split does not trim, so "12, 34" keeps the leading space
                // in " 34".
                case MainCategoriesType.Categories:
                    requisitionFilter.IsFilterEnabled = true;

                    List<RequisitionField> requisitionFields = new List<RequisitionField>();

                    foreach (var id in Number.Split(','))
                    {
                        requisitionFields.Add(
                        new RequisitionField
                        {
                            Number = id,
                        });
                    }

                    requisitionFilter.JobField = requisitionFields;
                    break;

                // Same splitting as Categories, but the ids go to Organization instead of
                // JobField.
                case MainCategoriesType.Employers:
                    requisitionFilter.IsFilterEnabled = true;
                    List<RequisitionField> requisitionOrganizationFields
                        = new List<RequisitionField>();

                    foreach (var id in Number.Split(','))
                    {
                        requisitionOrganizationFields.Add(
                        new RequisitionField
                        {
                            Number = id,
                        });
                    }

                    requisitionFilter.Organization = requisitionOrganizationFields;
                    break;

                // Any category without its own case falls back to the all-jobs filter.
                default:
                    requisitionFilter.Filter = CodeTypeStatus.AllJobs;
                    break;
            }

            return requisitionFilter;
        }
    }
}
