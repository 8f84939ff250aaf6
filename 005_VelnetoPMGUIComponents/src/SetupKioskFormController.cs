using System.Collections.Generic;
using System.Collections;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// This class defines a user-interface processing controller.  This class handles the default process of the Setup kiosk, which launches and shuts down UI forms based on user interaction.  
    /// </summary>
    public class SetupKioskFormController : KioskFormController
    {
        /// <summary>
        /// This constructor calls the super class's constructor.
        /// </summary>
        /// <param name="navigator">
        /// The navigator that handles navigation events
        /// </param>
        public SetupKioskFormController(Navigator navigator)
            : base(navigator)
        {
        }


        /// <summary>
        /// This member handles the "start over" or "home" event for the setup kiosk.
        /// </summary>
        /// <returns>
        /// Returns true
        /// </returns>
        public override bool HandleStartOver()
        {
            // The history is read with "as", so a missing entry or a value of another type yields
            // null rather than an exception, and the clear is skipped.
            Stack stack = base.State["history"] as Stack;
            if (stack != null)
            {
                // The same Stack object held in State is emptied, so earlier screens cannot be
                // returned to after starting over.
                stack.Clear();

            }

            // The history is cleared before navigating to the main setup screen.
            Navigate("goto-setupmain");
            return true;
        }
    }
}
