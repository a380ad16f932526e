using UnityEngine;

namespace Moon.Wwise
{
    /// <summary>
    /// The start: the component on the bootstrap GameObject that creates, drives and disposes the hub.
    /// </summary>
    public class WwiseIntegration : MonoBehaviour
    {
        public bool IsInitialized { get; set; }

        public void Initialize()
        {
        }
    }
}
