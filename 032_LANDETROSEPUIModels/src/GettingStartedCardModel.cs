/*
 * Supplies all text for the getting-started card: its title and description, a title and often a
 * text for each step, progress labels, further-knowledge links and the startup toggle label. It
 * adds no logic. LocalizableModel's constructor fills every property from a key made of the type
 * name and the property name, for example GettingStartedCardModel_StepsLeft. Renaming a property
 * therefore changes its key, and the matching resource entry must be renamed with it or the text
 * will no longer be found.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class GettingStartedCardModel : LocalizableModel
    {
        public string ReadMore { get; set; }
        public string CardTitle { get; set; }
        public string CardDescription { get; set; }

        #region introVideo
        public string IntroVideoTitle { get; set; }
        #endregion introVideo

        #region SignInTitle
        public string SignInTitle { get; set; }
        #endregion SignInTitle

        #region DomainCredentialsTitle
        public string DomainCredentialsTitle { get; set; }
        public string DomainCredentialsText { get; set; }
        #endregion DomainCredentialsTitle

        #region ServicesTrialTitle
        public string ServicesTrialTitle { get; set; }
        public string ServicesTrialText { get; set; }
        #endregion ServicesTrialTitle

        #region ManageDevicesTitle
        public string ManageDevicesTitle { get; set; }
        public string ManageDevicesText { get; set; }
        #endregion ManageDevicesTitle

        #region HomePageTitle
        public string HomePageTitle { get; set; }
        public string HomePageText { get; set; }
        #endregion HomePageTitle

        public string YourActivity { get; set; }
        public string YourActivityText { get; set; }
        public string StepsLeft { get; set; }
        public string YourProgress { get; set; }

        public string FurtherKnowledge { get; set; }
        public string OnlineDocumentation { get; set; }
        public string KnowledgeBaseArticles { get; set; }

        public string ShowOnStartup { get; set; }
        public string Close { get; set; }
    }
}
