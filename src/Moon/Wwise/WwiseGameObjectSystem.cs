using System.Collections.Generic;

namespace Moon.Wwise
{
    /// <summary>
    /// Keeps the active sound hosts of the scene, drives their OnUpdate, and lends out artificial hosts.
    /// </summary>
    public class WwiseGameObjectSystem
    {
        public void Initialize()
        {
        }
    }
}
