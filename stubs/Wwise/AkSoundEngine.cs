// Stand-in for the Wwise sound engine: keeps the engine's state in memory, answers from it, and writes one
// line per call that changes what would be heard to Output. It renders no audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class AkSoundEngine
{
    class Playing
    {
        public uint EventId;
        public ulong GameObject;
        public uint Flags;
        public AkCallbackManager.EventCallback Callback;
        public object Cookie;
        public bool Paused;
    }

    class Sequence
    {
        public ulong GameObject;
        public readonly AkPlaylist Playlist = new AkPlaylist();
        public bool Playing;
        public bool Closed;
    }

    /// <summary>Where the engine's lines go; Console by default.</summary>
    public static TextWriter Output = Console.Out;

    static bool s_initialized;
    static uint s_nextPlayingId;
    static uint s_bufferTick;
    static readonly Dictionary<uint, string> s_names = new Dictionary<uint, string>();
    static readonly Dictionary<ulong, string> s_objects = new Dictionary<ulong, string>();
    static readonly Dictionary<ulong, (Vector3 position, Vector3 front, Vector3 top)> s_positions = new Dictionary<ulong, (Vector3, Vector3, Vector3)>();
    static readonly HashSet<ulong> s_defaultListeners = new HashSet<ulong>();
    static readonly Dictionary<ulong, int> s_outputChannels = new Dictionary<ulong, int>();
    static readonly Dictionary<uint, Playing> s_playing = new Dictionary<uint, Playing>();
    static readonly Dictionary<uint, Sequence> s_sequences = new Dictionary<uint, Sequence>();
    static readonly Dictionary<(uint, ulong), float> s_rtpcs = new Dictionary<(uint, ulong), float>();
    static readonly Dictionary<uint, uint> s_states = new Dictionary<uint, uint>();
    static readonly Dictionary<(uint, ulong), uint> s_switches = new Dictionary<(uint, ulong), uint>();

    static void Write(string line) => Output.WriteLine("[AkSoundEngine] " + line);
    static string Describe(uint id) => s_names.TryGetValue(id, out var name) ? $"{name} ({id})" : id.ToString();
    static bool IsKnownObject(ulong gameObject) => s_objects.ContainsKey(gameObject);

    // ---- engine life ----

    public static bool IsInitialized() => s_initialized;

    internal static AKRESULT Init(AkWwiseInitializationSettings settings)
    {
        if (s_initialized) return AKRESULT.AK_Fail;
        s_initialized = true;
        Write($"Init (panning rule {settings.DefaultPanningRule}, max paths {settings.InitializationSettings.maxNumPaths})");
        return AKRESULT.AK_Success;
    }

    public static void Term()
    {
        if (!s_initialized) return;
        s_initialized = false;
        s_objects.Clear(); s_positions.Clear(); s_defaultListeners.Clear(); s_outputChannels.Clear();
        s_playing.Clear(); s_sequences.Clear(); s_rtpcs.Clear(); s_states.Clear(); s_switches.Clear();
        s_banks.Clear(); s_packages.Clear(); s_objectSettings.Clear();
        Write("Term");
    }

    /// <summary>Ends every playing event and plays out the queued dialogue nodes, calling their end-of-event callbacks.</summary>
    public static AKRESULT RenderAudio()
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        s_bufferTick++;
        foreach (var pair in s_sequences.ToList())
        {
            if (pair.Value.Playing && pair.Value.Playlist.Items.Count > 0)
            {
                // The whole queued playlist is played and cleared in one call; Wwise plays the
                // items one after another as each one finishes.
                Write($"Sequence {pair.Key} plays nodes {string.Join(", ", pair.Value.Playlist.Items)}");
                pair.Value.Playlist.Items.Clear();
            }
            // A closed sequence is freed once it has played what was queued.
            if (pair.Value.Closed)
                s_sequences.Remove(pair.Key);
        }
        // Each event that is not paused ends here at the first RenderAudio after it was posted,
        // with its end-of-event callback; in Wwise an event keeps playing for as long as its
        // sounds last, over many render calls.
        foreach (var pair in s_playing.Where(p => !p.Value.Paused).ToList())
            End(pair.Key, "ends");
        return AKRESULT.AK_Success;
    }

    static void End(uint playingId, string how)
    {
        var playing = s_playing[playingId];
        s_playing.Remove(playingId);
        Write($"Event {Describe(playing.EventId)} {how} (playing id {playingId})");
        // The callback runs at once inside the call that ended the event, and its info carries
        // only playingID; the Wwise Unity integration queues callbacks until
        // AkCallbackManager.PostCallbacks and fills eventID and gameObjID too.
        if (playing.Callback != null && (playing.Flags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
            playing.Callback(playing.Cookie, AkCallbackType.AK_EndOfEvent,
                new AkEventCallbackInfo { playingID = playingId });
    }

    public static uint GetBufferTick() => s_bufferTick;
    /// <summary>
    /// Fixed at 1024 here; in Wwise it follows the samples-per-frame initialization setting.
    /// </summary>
    public static uint GetSamplesPerFrame() => 1024;

    /// <summary>A debug colour for an event: each of its id's low bytes becomes one channel.</summary>
    public static Color GetMarkerColor(uint eventId, Vector3 position) =>
        new Color((eventId & 0xFF) / 255f, ((eventId >> 8) & 0xFF) / 255f, ((eventId >> 16) & 0xFF) / 255f, 1f);

    // ---- ids ----

    /// <summary>The engine's id of a name: 32-bit FNV-1 of the lower-cased name.</summary>
    public static uint GetIDFromString(string name)
    {
        if (string.IsNullOrEmpty(name)) return 0;
        uint hash = 2166136261;
        foreach (var b in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
            hash = (hash * 16777619) ^ b;
        s_names[hash] = name;
        return hash;
    }

    public static string GetIDToString(uint id) => s_names.TryGetValue(id, out var name) ? name : string.Empty;

    // ---- game objects and listeners ----

    public static AKRESULT RegisterGameObj(ulong gameObject, string name)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (gameObject == 0) return AKRESULT.AK_InvalidParameter;
        s_objects[gameObject] = name;
        Write($"RegisterGameObj {gameObject} \"{name}\"");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT UnregisterGameObj(ulong gameObject)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!s_objects.Remove(gameObject)) return AKRESULT.AK_IDNotFound;
        s_positions.Remove(gameObject);
        s_objectSettings.Remove(gameObject);
        s_defaultListeners.Remove(gameObject);
        s_outputChannels.Remove(gameObject);
        Write($"UnregisterGameObj {gameObject}");
        return AKRESULT.AK_Success;
    }

    public static bool IsGameObjectRegistered(ulong gameObject) => s_objects.ContainsKey(gameObject);

    public static AKRESULT SetObjectPosition(ulong gameObject, Vector3 position, Vector3 front, Vector3 top)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!IsKnownObject(gameObject)) return AKRESULT.AK_IDNotFound;
        s_positions[gameObject] = (position, front, top);
        Write($"SetObjectPosition {gameObject} {position}");
        return AKRESULT.AK_Success;
    }

    /// <summary>The last position sent for a game object, if any.</summary>
    public static Vector3? GetObjectPosition(ulong gameObject) => s_positions.TryGetValue(gameObject, out var p) ? p.position : null;

    public static AKRESULT AddDefaultListener(ulong listener)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!IsKnownObject(listener)) return AKRESULT.AK_IDNotFound;
        if (s_defaultListeners.Add(listener))
            Write($"AddDefaultListener {listener}");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT RemoveDefaultListener(ulong listener)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!s_defaultListeners.Remove(listener)) return AKRESULT.AK_IDNotFound;
        Write($"RemoveDefaultListener {listener}");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetDefaultListeners(ulong[] listeners, uint count)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        s_defaultListeners.Clear();
        foreach (var l in listeners.Take((int)count).Where(IsKnownObject))
            s_defaultListeners.Add(l);
        Write($"SetDefaultListeners [{string.Join(", ", s_defaultListeners)}]");
        return AKRESULT.AK_Success;
    }

    public static IReadOnlyCollection<ulong> DefaultListeners => s_defaultListeners;

    public static AKRESULT ResetListenersToDefault(ulong gameObject)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!IsKnownObject(gameObject)) return AKRESULT.AK_IDNotFound;
        s_outputChannels.Remove(gameObject);
        Write($"ResetListenersToDefault {gameObject}");
        return AKRESULT.AK_Success;
    }

    /// <summary>Routes a listener to one output channel of the device.</summary>
    public static AKRESULT SetListenerOutputChannel(ulong listener, int channel)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!IsKnownObject(listener)) return AKRESULT.AK_IDNotFound;
        s_outputChannels[listener] = channel;
        Write($"SetListenerOutputChannel {listener} -> {channel}");
        return AKRESULT.AK_Success;
    }

    public static int? GetListenerOutputChannel(ulong listener) => s_outputChannels.TryGetValue(listener, out var c) ? c : null;

    // ---- events ----

    public static uint PostEvent(string eventName, ulong gameObject, uint flags, AkCallbackManager.EventCallback callback, object cookie) =>
        PostEvent(GetIDFromString(eventName), gameObject, flags, callback, cookie);

    /// <summary>
    /// externalSourceCount, externalSources and playingId are ignored and a fresh playing id is
    /// issued, unlike Wwise, which uses them.
    /// </summary>
    public static uint PostEvent(uint eventId, ulong gameObject, uint flags, AkCallbackManager.EventCallback callback, object cookie,
        uint externalSourceCount, object externalSources, uint playingId) =>
        PostEvent(eventId, gameObject, flags, callback, cookie);

    /// <summary>Returns the new playing id, or 0 when the engine is down, the id is 0 or the object is unregistered.</summary>
    public static uint PostEvent(uint eventId, ulong gameObject, uint flags, AkCallbackManager.EventCallback callback, object cookie)
    {
        // Any non-zero event id is accepted even with no bank loaded; Wwise returns 0 for an event
        // that no loaded bank holds.
        if (!s_initialized || eventId == 0 || !IsKnownObject(gameObject)) return 0;
        var playingId = ++s_nextPlayingId;
        s_playing[playingId] = new Playing { EventId = eventId, GameObject = gameObject, Flags = flags, Callback = callback, Cookie = cookie };
        Write($"PostEvent {Describe(eventId)} on {gameObject} (playing id {playingId})");
        return playingId;
    }

    public static IReadOnlyCollection<uint> PlayingIds => s_playing.Keys;

    public static uint GetEventIDFromPlayingID(uint playingId) => s_playing.TryGetValue(playingId, out var p) ? p.EventId : 0;

    public static ulong GetGameObjectFromPlayingID(uint playingId) => s_playing.TryGetValue(playingId, out var p) ? p.GameObject : 0;

    /// <summary>Replaces the callback and its flags of a playing event.</summary>
    public static AKRESULT SetEventCallback(uint playingId, uint flags, AkCallbackManager.EventCallback callback)
    {
        if (!s_playing.TryGetValue(playingId, out var playing)) return AKRESULT.AK_IDNotFound;
        playing.Flags = flags;
        playing.Callback = callback;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT ExecuteActionOnEvent(string eventName, AkActionOnEventType action, ulong gameObject, int transitionMs, AkCurveInterpolation curve, uint playingId)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        var eventId = GetIDFromString(eventName);
        // Only the one playing id given is matched, so 0 finds nothing; in Wwise a playing id of 0
        // applies the action to every instance of the event on the game object.
        if (!s_playing.TryGetValue(playingId, out var playing) || playing.EventId != eventId || playing.GameObject != gameObject)
            return AKRESULT.AK_IDNotFound;
        Apply(playingId, action, transitionMs);
        return AKRESULT.AK_Success;
    }

    public static AKRESULT ExecuteActionOnAll(ulong gameObject, AkActionOnEventType action, int transitionMs, AkCurveInterpolation curve)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!IsKnownObject(gameObject)) return AKRESULT.AK_IDNotFound;
        foreach (var pair in s_playing.Where(p => p.Value.GameObject == gameObject).ToList())
            Apply(pair.Key, action, transitionMs);
        return AKRESULT.AK_Success;
    }

    static void Apply(uint playingId, AkActionOnEventType action, int transitionMs)
    {
        var playing = s_playing[playingId];
        switch (action)
        {
            case AkActionOnEventType.AkActionOnEventType_Stop:
                // Stopping is immediate whatever transitionMs and curve say; Wwise fades out over
                // the transition.
                End(playingId, $"stopped over {transitionMs} ms");
                return;
            case AkActionOnEventType.AkActionOnEventType_Pause:
                playing.Paused = true;
                break;
            case AkActionOnEventType.AkActionOnEventType_Resume:
                playing.Paused = false;
                break;
        }
        // Actions other than stop, pause and resume only write this line and change nothing,
        // unlike Wwise, which carries them out.
        Write($"{action} on playing id {playingId} over {transitionMs} ms");
    }

    public static bool IsPaused(uint playingId) => s_playing.TryGetValue(playingId, out var p) && p.Paused;

    public static void StopAll()
    {
        if (!s_initialized) return;
        foreach (var id in s_playing.Keys.ToList())
            End(id, "stopped");
    }

    // ---- game syncs ----

    public static AKRESULT SetRTPCValue(string name, float value, ulong gameObject) => SetRTPCValue(GetIDFromString(name), value, gameObject);

    /// <summary>A game object of 0 sets the global value.</summary>
    public static AKRESULT SetRTPCValue(uint rtpcId, float value, ulong gameObject)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        // Global scope is a game object of 0 here; Wwise uses AK_INVALID_GAME_OBJECT, which has
        // all bits set, so that value is rejected here as an unregistered object.
        if (rtpcId == 0 || (gameObject != 0 && !IsKnownObject(gameObject))) return AKRESULT.AK_IDNotFound;
        s_rtpcs[(rtpcId, gameObject)] = value;
        Write($"SetRTPCValue {Describe(rtpcId)} = {value} on {gameObject}");
        return AKRESULT.AK_Success;
    }

    public static float? GetRTPCValue(uint rtpcId, ulong gameObject) => s_rtpcs.TryGetValue((rtpcId, gameObject), out var v) ? v : null;

    public static AKRESULT SetState(uint stateGroup, uint state)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (stateGroup == 0) return AKRESULT.AK_IDNotFound;
        s_states[stateGroup] = state;
        Write($"SetState {Describe(stateGroup)} = {Describe(state)}");
        return AKRESULT.AK_Success;
    }

    /// <summary>A group that was never set answers the None state, 0.</summary>
    public static AKRESULT GetState(uint stateGroup, out uint state)
    {
        state = 0;
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (stateGroup == 0) return AKRESULT.AK_IDNotFound;
        s_states.TryGetValue(stateGroup, out state);
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetSwitch(uint switchGroup, uint switchState, ulong gameObject)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (switchGroup == 0 || switchState == 0 || !IsKnownObject(gameObject)) return AKRESULT.AK_IDNotFound;
        s_switches[(switchGroup, gameObject)] = switchState;
        Write($"SetSwitch {Describe(switchGroup)} = {Describe(switchState)} on {gameObject}");
        return AKRESULT.AK_Success;
    }

    public static uint? GetSwitch(uint switchGroup, ulong gameObject) => s_switches.TryGetValue((switchGroup, gameObject), out var v) ? v : null;

    // ---- dialogue and dynamic sequences ----

    /// <summary>
    /// The stand-in holds no decision trees: the node id is derived from the event id and the argument path,
    /// so the same path always gives the same node. 0 when the engine is down or the event id is 0.
    /// </summary>
    public static uint ResolveDialogueEvent(uint dialogueEventId, uint[] arguments, uint count)
    {
        if (!s_initialized || dialogueEventId == 0) return 0;
        uint hash = dialogueEventId;
        foreach (var argument in arguments.Take((int)count))
            hash = (hash * 16777619) ^ argument;
        return hash;
    }

    public static uint DynamicSequenceOpen(ulong gameObject)
    {
        if (!s_initialized || !IsKnownObject(gameObject)) return 0;
        var id = ++s_nextPlayingId;
        s_sequences[id] = new Sequence { GameObject = gameObject };
        Write($"DynamicSequenceOpen on {gameObject} (sequence {id})");
        return id;
    }

    /// <summary>
    /// Gives the live playlist with no lock taken, and DynamicSequenceUnlockPlaylist only checks
    /// the id; Wwise holds a lock between the two calls.
    /// </summary>
    public static AkPlaylist DynamicSequenceLockPlaylist(uint sequenceId) => s_sequences.TryGetValue(sequenceId, out var s) ? s.Playlist : null;

    public static AKRESULT DynamicSequenceUnlockPlaylist(uint sequenceId) => SequenceCall(sequenceId, null);

    public static AKRESULT DynamicSequencePlay(uint sequenceId, int transitionMs, AkCurveInterpolation curve) =>
        SequenceCall(sequenceId, s => { s.Playing = true; Write($"DynamicSequencePlay {sequenceId} [{string.Join(", ", s.Playlist.Items)}]"); });

    public static AKRESULT DynamicSequenceStop(uint sequenceId, int transitionMs, AkCurveInterpolation curve) =>
        SequenceCall(sequenceId, s => { s.Playing = false; s.Playlist.Items.Clear(); Write($"DynamicSequenceStop {sequenceId}"); });

    public static AKRESULT DynamicSequencePause(uint sequenceId, int transitionMs, AkCurveInterpolation curve) =>
        SequenceCall(sequenceId, s => { s.Playing = false; Write($"DynamicSequencePause {sequenceId}"); });

    public static AKRESULT DynamicSequenceResume(uint sequenceId, int transitionMs, AkCurveInterpolation curve) =>
        SequenceCall(sequenceId, s => { s.Playing = true; Write($"DynamicSequenceResume {sequenceId}"); });

    /// <summary>Nothing more of the playlist starts; the item playing ends on its own.</summary>
    public static AKRESULT DynamicSequenceBreak(uint sequenceId) =>
        SequenceCall(sequenceId, s => { s.Playing = false; s.Playlist.Items.Clear(); Write($"DynamicSequenceBreak {sequenceId}"); });

    /// <summary>The sequence takes no more calls; the next RenderAudio plays what is queued and frees it.</summary>
    public static AKRESULT DynamicSequenceClose(uint sequenceId) =>
        SequenceCall(sequenceId, s => { s.Closed = true; Write($"DynamicSequenceClose {sequenceId}"); });

    static AKRESULT SequenceCall(uint sequenceId, Action<Sequence> action)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!s_sequences.TryGetValue(sequenceId, out var sequence) || sequence.Closed) return AKRESULT.AK_IDNotFound;
        action?.Invoke(sequence);
        return AKRESULT.AK_Success;
    }

    /// <summary>Open sequences and whether each is playing.</summary>
    public static IReadOnlyDictionary<uint, bool> OpenSequences => s_sequences.Where(s => !s.Value.Closed).ToDictionary(s => s.Key, s => s.Value.Playing);
}

public static class AkInitializer
{
    /// <summary>
    /// Starts the engine from the settings; each settings block is first passed through the preprocessor,
    /// when one is given.
    /// </summary>
    public static AKRESULT LoadConfigurationFileAndInit(AkWwiseInitializationSettings settings, IAkInitializationSettingsPreprocessor preprocessor = null)
    {
        if (preprocessor != null)
        {
            settings.InitializationSettings = preprocessor.Preprocess(settings.InitializationSettings);
            settings.SpatialAudioSettings = preprocessor.Preprocess(settings.SpatialAudioSettings);
            settings.CommunicationSettings = preprocessor.Preprocess(settings.CommunicationSettings);
            settings.CallbackManagerInitializationSettings = preprocessor.Preprocess(settings.CallbackManagerInitializationSettings);
        }
        return AkSoundEngine.Init(settings);
    }
}
