/*
 * Maps a configuration-service ServiceCode onto the licensing Service enum through a single
 * extension method.
 */
using System;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;

namespace LANDETRO.SEP.Core.ControllerManager.Utility
{
    public static class ConfigurationExtensions
    {
        public static Service Convert(this ServiceCode serviceCode)
        {
            // Any code not matched below skips every case and comes back as EndPointControl, so
            // unknown values get this default rather than an error.
            Service service = Service.EndPointControl;

            switch (serviceCode)
            {
                case ServiceCode.EndPointControl:
                    service = Service.EndPointControl;
                    break;
                // Only the enum name changes here: Antivirus becomes AntiVirus.
                case ServiceCode.Antivirus:
                    service = Service.AntiVirus;
                    break;
            }

            return service;
        }
    }
}
