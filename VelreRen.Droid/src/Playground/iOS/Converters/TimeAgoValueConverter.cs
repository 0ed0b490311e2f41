/*
 * Value converter that turns a bound RequisitionItem into localized text combining how long ago it
 * opened with its contest number. Any other value gives an empty string. Text templates come from
 * IApplicationLanguage, resolved once from the MvvmCross IoC container when the converter is
 * built.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;
using VelreRen.Core.Manager;
using AppBussinessEntities.Model;
using MvvmCross;

namespace Playground.iOS.Converters
{
    public class TimeAgoValueConverter : MvxValueConverter
    {
        private IApplicationLanguage applicationLanguage;
        public TimeAgoValueConverter()
        {
            applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is RequisitionItem reqItem)
            {
                // The "TimeAgo" template takes the age text as {0} and the contest number as {1}.
                return string.Format(applicationLanguage.GetText("TimeAgo"), TimeAgo(reqItem.OpenDate), reqItem.ContestNumber);

            }
            return string.Empty;
        }
        private string TimeAgo(DateTime dateTime)
        {
            string result = string.Empty;
            var ts = DateTime.Now.Subtract(dateTime);
            // The age is measured against local now. A future date gives a negative span, which
            // falls into this branch.
            if (ts <= TimeSpan.FromHours(24))
            {
                // For 5h30m, Hours is 5, giving "TimeAgoHours" with 5. Under two hours, or exactly
                // 24 hours (Hours is 0), the single-hour text is used.
                result = ts.Hours > 1 ?
               string.Format(applicationLanguage.GetText("TimeAgoHours"), ts.Hours) :
               applicationLanguage.GetText("TimeAgoHour");
            }
            else if (ts <= TimeSpan.FromDays(6))
            {
                // For 3 days, "TimeAgoDays" with 3; from just over 24 hours to under 2 days, Days
                // is 1, giving "TimeAgoYesterday".
                result = ts.Days > 1 ?
                string.Format(applicationLanguage.GetText("TimeAgoDays"), ts.Days) :
                applicationLanguage.GetText("TimeAgoYesterday");
            }
            else
            {
                // Older than six days shows the date itself, formatted with the current culture's
                // month names.
                result = string.Format("{0:dd MMM yyyy}", dateTime);
            }

            return result;
        }
    }
}
