/*
 * Checks, through reflection and ResourceReader, that the tools' assemblies carry the strings,
 * satellite dictionaries and compiled views their screens load. The string test reads every static
 * string property of each Resources class. The language test registers dictionaries with the
 * static LocalizationCore in the same order App does, switches to German, and restores English and
 * the thread cultures in finally so later tests are not affected. Baml loads an assembly's
 * .g.resources table into lowercase-path keys, which the view tests search by file name or by
 * plain text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using LANDETRO.Common.WPF.Localization;
using Xunit;

namespace DesktopTools.Tests
{
    /// <summary>
    /// What each tool's assembly must hold for its screens to open: the strings its Resources
    /// classes read, the language dictionaries the troubleshooter's header switches to, and the
    /// compiled views (BAML) with the styles they name.
    /// </summary>
    public class ToolResourcesTests
    {
        /// <summary>
        /// These are the satellite cultures discovery must find; en-US is registered separately as
        /// the default and is not in this list.
        /// </summary>
        private static readonly string[] Languages = { "es-ES", "de-DE", "it-IT", "pl-PL", "ru-RU" };

        [Theory]
        [InlineData(typeof(TroubleShooter.UI.Properties.Resources))]
        [InlineData(typeof(TroubleShooter.OG.Properties.Resources))]
        [InlineData(typeof(DebugLogsTool.Properties.Resources))]
        public void EveryStringTheResourcesClassReads_IsInTheAssembly(Type resources)
        {
            // Non-public properties are included, and the type filter skips ResourceManager and
            // Culture; a null or empty value counts as a missing string.
            var missing = resources.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string))
                .Where(p => string.IsNullOrEmpty((string)p.GetValue(null)))
                .Select(p => p.Name)
                .ToList();
            Assert.Empty(missing);
        }

        [Fact]
        public void TroubleShooter_RegistersEveryHeaderLanguage_AndSwitchesItsStrings()
        {
            // As App.InitLocalizationEngine: the default dictionary, then the satellites found beside it.
            Assembly ui = typeof(TroubleShooter.UI.WizardStatics).Assembly;
            // The default dictionary is registered before the satellites, matching App's order.
            LocalizationCore.RegisterDictionary(new CultureInfo("en-US"), ResourcesSatelliteLocalizationDictionary.Create(ui, new CultureInfo("en-US")));
            var found = ResourcesSatelliteLocalizationDictionary.DiscoverSatellites().ToList();
            foreach (var dict in found)
            {
                LocalizationCore.RegisterDictionary(dict.Culture, dict);
            }
            // Both sides are sorted, so the order in which satellites are discovered does not
            // matter.
            Assert.Equal(Languages.OrderBy(l => l), found.Select(d => d.Culture.Name).OrderBy(l => l));

            // Switching can change the thread's UI culture, so it is saved here and restored in
            // finally, and the process-wide default is cleared.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // As MainWindow.LangChanged("DE").
                LocalizationCore.SwitchDictionary(new CultureInfo("de-DE"));
                Assert.Equal("Abbrechen", TroubleShooter.UI.Properties.Resources.ButtonCancel_Content);
                // A string the dictionary doesn't hold falls back to the default one.
                Assert.Equal(TroubleShooter.UI.Properties.Resources.ResourceManager.GetString("Msg_NoWarnings", CultureInfo.InvariantCulture),
                    TroubleShooter.UI.Properties.Resources.Msg_NoWarnings);
            }
            finally
            {
                LocalizationCore.SwitchDictionary(new CultureInfo("en-US"));
                Thread.CurrentThread.CurrentUICulture = before;
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }

        /// <summary>
        /// GetResourceData gives each entry's stored bytes without opening a stream, and the type
        /// name is discarded; keys stay the lowercase paths the asserts use.
        /// </summary>
        private static Dictionary<string, byte[]> Baml(Assembly assembly)
        {
            var views = new Dictionary<string, byte[]>();
            string name = assembly.GetName().Name + ".g.resources";
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(name)))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    reader.GetResourceData((string)entry.Key, out string type, out byte[] data);
                    views[(string)entry.Key] = data;
                }
            }
            return views;
        }

        [Fact]
        public void TroubleShooter_HoldsEveryPageOfItsFlow_AndTheStylesThePagesName()
        {
            Dictionary<string, byte[]> views = Baml(typeof(TroubleShooter.UI.WizardStatics).Assembly);
            var flow = (TroubleShooter.UI.WizardUIModel)TroubleShooter.Core.Utilities.Load(typeof(TroubleShooter.UI.WizardUIModel), "uiConfig.xml", true);
            // Each page type keeps only the text after its last dot, and LastIndexOf's -1 plus 1
            // keeps a name with no dot whole; for example "X.Pages.IntroPage" becomes IntroPage
            // and is looked up as pages/intropage.baml.
            var pages = flow.WizardFlow.Select(p => p.PageType.Substring(p.PageType.LastIndexOf('.') + 1))
                .Concat(new[] { "SuccessFinishPage", "FailureFinishPage", "CancelledFinishPage", "WarningsPage" });
            foreach (string page in pages)
            {
                Assert.Contains("pages/" + page.ToLowerInvariant() + ".baml", views.Keys);
            }
            Assert.Contains("mainwindow.baml", views.Keys);

            // The style names are only searched as text in the decoded bytes, so this shows that
            // they appear in app.baml, not where they are used.
            string app = Encoding.UTF8.GetString(views["app.baml"]);
            foreach (string style in new[] { "pageStyle", "headerText", "subHeaderText", "navigatorButtonStyle" })
            {
                Assert.Contains(style, app);
            }
        }

        [Fact]
        public void DebugLogsTool_HoldsItsWindow()
        {
            Assert.Contains("src/debuglogstool.baml", Baml(typeof(DebugLogsTool.DebugLogHelper).Assembly).Keys);
        }
    }
}
