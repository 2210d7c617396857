using System;
using System.Linq;
using Photoshop;

namespace PhotoTestTool2
{
    public static class PS
    {
        /// <summary>
        /// Throws when the ProgID is not registered or the COM server cannot start, because a null
        /// type from GetTypeFromProgID makes CreateInstance throw. Callers rely on that exception
        /// and never get a null here.
        /// </summary>
        private static object CreateByName(string name)
        {
            return Activator.CreateInstance(Type.GetTypeFromProgID(name));
        }

        // Checking if instances can be created.
        // See http://support.microsoft.com/kb/305854 for details.
        // We need to check it because it causes problems on some Win 7 machines.
        public static bool AllInstancesCanBeCreated()
        {
            // The argument array is empty because every matched factory takes no parameters.
            var args = new object[] { };

            // Picks up every public static method whose return type is in the Photoshop namespace,
            // so each factory below joins the check automatically. CreateByName is private and
            // returns object, so it is never matched.
            var methods = from m in typeof(PS).GetMethods()
                          where m.IsStatic && m.ReturnType.Namespace == "Photoshop"
                          select m;

            foreach (var method in methods)
            {
                // If any factory method fails, then system is not ok.
                try
                {
                    method.Invoke(null, args);
                }
                catch
                {
                    // Invoke wraps the factory's exception, and the first failure ends the check.
                    // A factory that returns null from a failed cast does not count as a failure.
                    return false;
                }
            }

            return true;
        }

        // Functions below are like composition of object base types and type correctors.
        // Instances are converted to those base types as much as possible.
        public static Application CreateApplication()
        {
            // The "as" casts give null instead of throwing when the created object does not expose
            // the expected interface.
            return CreateByName("Photoshop.Application") as Application;
        }

        public static ActionList CreateActionList()
        {
            return CreateByName("Photoshop.ActionList") as ActionList;
        }

        public static ActionReference CreateActionReference()
        {
            return CreateByName("Photoshop.ActionReference") as ActionReference;
        }

        public static ActionDescriptor CreateActionDescriptor()
        {
            return CreateByName("Photoshop.ActionDescriptor") as ActionDescriptor;
        }

        public static RGBColor CreateRGBColor()
        {
            return CreateByName("Photoshop.RGBColor") as RGBColor;
        }

        public static GrayColor CreateGrayColor()
        {
            return CreateByName("Photoshop.GrayColor") as GrayColor;
        }

        public static BMPSaveOptions CreateBMPSaveOptions()
        {
            return CreateByName("Photoshop.BMPSaveOptions") as BMPSaveOptions;
        }

        public static PNGSaveOptions CreatePNGSaveOptions()
        {
            return CreateByName("Photoshop.PNGSaveOptions") as PNGSaveOptions;
        }

        public static SolidColor CreateSolidColor() 
        {
            return CreateByName("Photoshop.SolidColor") as SolidColor;
        }

        public static PhotoshopSaveOptions CreatePhotoshopSaveOptions()
        {
            return CreateByName("Photoshop.PhotoshopSaveOptions") as PhotoshopSaveOptions;
        }
    }
}
