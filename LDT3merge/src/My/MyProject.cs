using Microsoft.VisualBasic.Devices;

namespace LDT3merge.My
{
    /// <summary>
    /// The Visual Basic "My" objects the program uses: the computer's file system and the default
    /// instance of the about box.
    /// </summary>
    internal static class MyProject
    {
        public static Computer Computer { get; } = new Computer();

        public static MyForms Forms { get; } = new MyForms();

        internal sealed class MyForms
        {
            private AboutBox aboutBox;

            public AboutBox AboutBox
            {
                get
                {
                    if (aboutBox == null || aboutBox.IsDisposed)
                    {
                        aboutBox = new AboutBox();
                    }
                    return aboutBox;
                }
            }
        }
    }
}
