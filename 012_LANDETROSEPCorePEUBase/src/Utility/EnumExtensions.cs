/*
 * Maps an AVType value to the AVListType member of the same name through an extension method, so
 * callers can write avType.ConvertToAVListType().
 */
namespace LANDETRO.SEP.Core.PEU.Base.Utility
{
    using ControllerManager.Base;
    using LANDETRO.SEP.Core.PEU.Base.Antivirus;

    public static class EnumExtensions
    {
        public static AVListType ConvertToAVListType(this AVType avType)
        {
            // Any AVType value outside the four cases, including an undefined integer cast to the
            // enum, keeps this default and returns NotAvailable.
            var ret = AVListType.NotAvailable;

            switch (avType)
            {
                case AVType.NotAvailable:
                    ret = AVListType.NotAvailable;
                    break;
                case AVType.Quarantine:
                    ret = AVListType.Quarantine;
                    break;
                case AVType.Backup:
                    ret = AVListType.Backup;
                    break;
                case AVType.UnprocessedFiles:
                    ret = AVListType.UnprocessedFiles;
                    break;
            }

            return ret;
        }

    }
}
