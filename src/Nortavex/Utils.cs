/*
 * Sorts the device into tablet or smartphone by whether its screen, in pixels, fits a 728x90 or a
 * 320x50 ad size scaled by pixel density.
 */
using UnityEngine;


namespace Nortavex
{
    public class Utils
    {
        public enum TypeDevice { TD_Tablet, TD_Smartphone };

        //---------------------------------------------------------------------------------------------
        public static TypeDevice getTypeDevice()
        {
            float dpi = Screen.dpi;
            float dpiMin = 160.0f;
            // Density relative to 160 dpi: a 320 dpi screen gives 2, so the 728x90 test needs at
            // least 1456x180 pixels; a dpi of 0 gives 0, and the tablet test passes.
            float dispRatio = dpi / dpiMin;


            int width = Screen.width;
            int height = Screen.height;

            int[] resTab = new int[] { 728, 90, 320, 50 };

            TypeDevice[] tdTab = new TypeDevice[] { TypeDevice.TD_Tablet, TypeDevice.TD_Smartphone };

            for (int i = 0; i < 2; i++)
            {
                // Tablet is tested first, so a screen that fits both sizes counts as a tablet.
                if (resTab[i * 2] * dispRatio <= width && resTab[i * 2 + 1] * dispRatio <= height)
                {
                    return tdTab[i];
                }
            }

            // A screen too small for both sizes counts as a smartphone.
            return TypeDevice.TD_Smartphone;
        }
    }
}
