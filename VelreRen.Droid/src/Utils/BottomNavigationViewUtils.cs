/*
 * Adds an extension method that turns off the shifting animation of a support-library
 * BottomNavigationView. It reaches the menu view's private "mShiftingMode" flag through Java
 * reflection and updates each item's shifting state. It then asks the menu to redraw.
 */
using System;
using Android.Support.Design.Widget;
using Android.Support.Design.Internal;
using Android.Widget;
using Android.Views;

namespace VelreRen.Droid.Utils
{
    public static class BottomNavigationViewUtils
    {
        public static void SetShiftMode(this BottomNavigationView bottomNavigationView, bool enableShiftMode, bool enableItemShiftMode)
        {
            try
            {
                // Only the first child is examined; if it is not a BottomNavigationMenuView the
                // method does nothing.
                var bottomNavigationMenuView =
                    bottomNavigationView.GetChildAt(0) as BottomNavigationMenuView;

                if (bottomNavigationMenuView == null)
                    return;

                // If the field does not exist, the reflection call throws. The catch below absorbs
                // that, and the method returns with nothing changed.
                var shiftMode =
                    bottomNavigationMenuView.Class.GetDeclaredField("mShiftingMode");
                // The field is made accessible only for the write, then locked again and its Java
                // wrapper disposed.
                shiftMode.Accessible = true;
                shiftMode.SetBoolean(bottomNavigationMenuView, enableShiftMode);
                shiftMode.Accessible = false;
                shiftMode.Dispose();

                for (int i = 0; i < bottomNavigationMenuView.ChildCount; i++)
                {
                    var bottomNavigationItemView = bottomNavigationMenuView.GetChildAt(i) as BottomNavigationItemView;
                    if (bottomNavigationItemView != null)
                    {
                        bottomNavigationItemView.SetShifting(enableItemShiftMode);
                        // Re-applying each item's own checked state refreshes the item's look
                        // after its shifting mode changes.
                        bottomNavigationItemView.SetChecked(bottomNavigationItemView.ItemData.IsChecked);
                    }
                }
                // Rebuilds the menu views so the changed flags are drawn.
                bottomNavigationMenuView.UpdateMenuView();
            }
            catch (Exception exp)
            {
            }
        }
    }

}
