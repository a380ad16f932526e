// The Unity host's part, no more: builds the scene, runs frames, posts an event from a reference, then
// destroys the bootstrap. The engine stand-in writes what it receives to the console.
using Moon.Wwise;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;

var bootstrap = new GameObject("WwiseBootstrap");
bootstrap.AddComponent<WwiseIntegration>();
GameObject.RunFrame();
GameObject.RunFrame();

// As Unity loads a serialized reference: the guid is set, then OnAfterDeserialize runs.
var footstep = new EventReference { SerializedGuid = new System.Guid("C0000000-0000-4000-8000-000000000001") };
footstep.OnAfterDeserialize();
footstep.Post(Wwise.Current.DefaultDevSoundHost.Id, "Example");
GameObject.RunFrame();

UnityEngine.Object.Destroy(bootstrap);
