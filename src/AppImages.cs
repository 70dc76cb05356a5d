/*
 * Reads icons embedded in the assembly as manifest resources, choosing one by the name of an Icon
 * enum value. GetIcon is static and needs no instance, while the Instance property creates one
 * object on first access and returns that same object afterwards.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;

namespace TaskTracker
{
    /// <summary>
    ///     Loads embedded resource icons
    /// </summary>
    internal class AppImages
    {
        /// <summary>
        ///     Icons list
        /// </summary>
        public enum Icon
        {
            None,
            Clock,
            ClockIdle,
            ClockOn,
            Cancel,
            AppImages, 
            AppCascade
        }

        static AppImages _Instance;

        public static AppImages Instance
        {
            get
            {
                if (_Instance != null) 
                    return _Instance;

                _Instance = new AppImages();

                return _Instance;
            }
        }

        List<System.Drawing.Icon> _IconList = new List<System.Drawing.Icon>(3);

        protected AppImages() { }

        public static System.Drawing.Icon GetIcon(Icon icon)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            // The resource name comes from the enum member's name, so Icon.ClockOn reads
            // TaskTracker.Icons.ClockOn.ico; renaming a member means renaming the embedded file as
            // well.
            using (System.IO.Stream stream = a.GetManifestResourceStream
                (string.Format("TaskTracker.Icons.{0}.ico", icon.ToString())))
            {
                return new System.Drawing.Icon(stream);
            }
        }
    }
}
