namespace LANDETRO.Common.AutoUpdate.Base
{
    using System.Collections;

    /// <summary>
    /// A plug-in of the auto-update engine: the engine creates it, calls Init once, DoWork with the
    /// shared table of auto-update properties, then Uninit.
    /// </summary>
    public interface IAUPlugin
    {
        bool Init();

        void DoWork(Hashtable parm, IAUCoreContext aucore);

        void Uninit();
    }
}
