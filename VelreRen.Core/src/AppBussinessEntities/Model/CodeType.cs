/*
 * Named string codes that RequisitionFilter copies into RequisitionField.Number. Several share a
 * value: Yes, Experienced, UrgentJob and UAENationality are all "1", so only the list that
 * receives the field tells them apart.
 */
namespace AppBussinessEntities.Model
{
    public class CodeType
    {
        public const string Yes = "1";

        public const string No = "2";

        public const string None = "0";

        public const string Volunteer = "6";

        public const string Scholarship = "7";

        public const string EntryLevel = "4";

        public const string Experienced = "1";

        public const string FreshGraduates = "2";

        public const string UrgentJob = "1";

        public const string UAENationality = "1";

        public const string AnyNationality = "2";
    }
}
