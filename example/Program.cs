// The Unity host's part, no more: builds the scene, runs frames, then destroys it. The engine stand-in
// writes what it receives to the console; a line per frame says which hosts the zones hold.
using System;
using System.Linq;
using Moon.Wwise;
using Moon.Wwise.MoonWwiseTypes;
using UnityEngine;

var bootstrap = new GameObject("WwiseBootstrap");
bootstrap.AddComponent<WwiseIntegration>();
GameObject.RunFrame();
GameObject.RunFrame();

// As Unity loads a serialized reference: the guid is set, then OnAfterDeserialize runs.
T Load<T>(string guid) where T : MediaItemReference, new()
{
    var reference = new T { SerializedGuid = new Guid(guid) };
    reference.OnAfterDeserialize();
    return reference;
}

// As Unity loads a scene object: its fields are set before it is enabled.
T Place<T>(string name, Vector3 position, Action<T> configure) where T : Component, new()
{
    var go = new GameObject(name);
    go.transform.position = position;
    go.SetActive(false);
    var component = go.AddComponent<T>();
    configure(component);
    go.SetActive(true);
    return component;
}

var footstep = Load<EventReference>("C0000000-0000-4000-8000-000000000001");
footstep.Post(Wwise.Current.DefaultDevSoundHost.Id, "Example");
GameObject.RunFrame();

var player = Place<SoundListener>("Player", new Vector3(-10, 0, 10), _ => { });
var cave = Place<BoxListenerZone>("Cave", new Vector3(0, 0, 10), zone => zone.Size = new Vector3(4, 4, 4));
var stream = Place<BoxEmitterZone>("Stream", new Vector3(10, 0, 0), zone => zone.Size = new Vector3(4, 4, 4));
var walker = Place<SoundHost>("Walker", new Vector3(6, 0, 0), host =>
{
    host.SyncPosition = true;
    host.StartEvents = new[] { footstep };
});
var speed = 0f;
Wwise.Current.Syncs.RegisterRTPCSync(Load<RtpcReference>("3B2C6D10-5E11-4F2A-9F3E-1A2B3C4D5E60"), () => speed, walker);
var ambience = Load<EventReference>("C0000000-0000-4000-8000-000000000002");
var torches = new[] { new Vector3(20, 0, 0), new Vector3(24, 0, 0) }
    .Select((position, i) => Place<SoundHost>($"Torch{i}", position, host =>
    {
        host.AddToDynamicMultiPoint = true;
        host.StartEvents = new[] { ambience };
    })).ToArray();

for (int frame = 0; frame < 5; frame++)
{
    player.transform.position += new Vector3(5, 0, 0);
    walker.transform.position += new Vector3(2, 0, 0);
    speed = frame;
    GameObject.RunFrame();
    Console.WriteLine($"frame {Time.frameCount}: Cave holds [{string.Join(", ", cave.Inside.Keys.Select(h => h.GetName()))}], " +
        $"Stream holds [{string.Join(", ", stream.Inside.Keys.Select(h => h.GetName()))}]");
}

var greeting = Load<DialogueEventReference>("E0000000-0000-4000-8000-000000000001");
Wwise.Current.Objects.FireAndForget("Greeter", greeting, new Vector3(3, 0, 0), "Example", (1u, 2u));
GameObject.RunFrame();
GameObject.RunFrame();

foreach (var torch in torches)
{
    UnityEngine.Object.Destroy(torch.gameObject);
    GameObject.RunFrame();
}

foreach (var component in new Component[] { walker, stream, cave, player })
    UnityEngine.Object.Destroy(component.gameObject);
UnityEngine.Object.Destroy(bootstrap);
