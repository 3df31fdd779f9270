/*
 * Holds the wizard's shared state in static fields and steps through the configured page list.
 * GetNextPage builds each page by reflection from WizardFlow, while EvaluateEvent walks the same
 * list with its own counter and fires that page's event. An Initialize event calls the generator's
 * Init directly, and a Generate event launches the generator on a new thread. UI_MODEL must be set
 * before either method runs.
 */
using System;
using LANDETRO.Common.WPF.Navigation;
using LANDETRO.Common.WPF.Logging;
using TroubleShooter.Core.CustomTasks;

namespace TroubleShooter.UI
{
    public static class WizardStatics
    {
        public const string MAINREGION = "MainRegion";

        public static NavigationViewModel MAINREGION_VM;
        public static TroubleShooter.Core.Generator GENERATOR = new Core.Generator();
			
        public static CustomerData CUSTOMER = null;
        public static string PROGRESSBAR_LABEL = string.Empty;

        public static WizardUIModel UI_MODEL = null;

        //Segmenting getnext page into two variables so there wont be duplication to iterate over page_index which controls events in wizard
        private static int PAGE_INDEX = 0;
        private static int NEXT_PAGE_INDEX = 0;
        /// <summary>
        /// Type.GetType returns null for a name it cannot resolve, so PageType must be resolvable
        /// from here, and the type needs a public parameterless constructor. Reading past the end
        /// of WizardFlow throws.
        /// </summary>
        internal static INavigateable GetNextPage()
        {
            INavigateable currentPage = (INavigateable)Activator.CreateInstance(Type.GetType(UI_MODEL.WizardFlow[NEXT_PAGE_INDEX].PageType));
            NEXT_PAGE_INDEX += 1;

            return currentPage;
        }

        internal static void EvaluateEvent()
        {
            int eventType = UI_MODEL.WizardFlow[PAGE_INDEX].Event;

            // Negative event codes, such as -1, mean the page fires nothing, but the counter below
            // still advances.
            if (eventType > -1)
            {
                WizardEvent evt = (WizardEvent)eventType;
                switch (evt)
                {
                    case WizardEvent.Initialize :
                        GENERATOR.Init();
                        break;
                    case WizardEvent.Generate :
                        TriggerGenerator();
                        break;
                }
            }

            PAGE_INDEX += 1;
        }


        private static void TriggerGenerator()
        {
            try
            {
                // The generator is started only while the global status is INITIALISING, so a
                // Generate event at any other status is ignored.
                if (Core.Statics.GLOBAL_STATUS == Core.STATUS.INITIALISING)
                {
                    System.Threading.Thread goPageThread = new System.Threading.Thread(LaunchGenerator);

                    goPageThread.Start();
                }
            }
            catch (Exception ex)
            {
                Core.Log.Error(string.Format("Failure when triggering generator: {0}", ex));
            }
        }


        private static void LaunchGenerator()
        {
            try
            {
                GENERATOR.Launch();
            }
            catch (Exception ex)
            {
                Core.Log.Error(string.Format("Failure when launching generator: {0}", ex));
            }
        }
    }
}
