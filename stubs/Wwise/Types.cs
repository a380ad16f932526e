// Stand-in for the Wwise Unity integration (sound engine): the enums, settings and helper types this project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
    AK_NotImplemented = 0,
    AK_Success = 1,
    AK_Fail = 2,
    AK_IDNotFound = 15,
    AK_InvalidParameter = 31,
    AK_FileNotFound = 66,
    AK_NotInitialized = 102,
}

public enum AkCurveInterpolation
{
    AkCurveInterpolation_Log3 = 0,
    AkCurveInterpolation_Sine = 1,
    AkCurveInterpolation_Log1 = 2,
    AkCurveInterpolation_InvSCurve = 3,
    AkCurveInterpolation_Linear = 4,
    AkCurveInterpolation_SCurve = 5,
    AkCurveInterpolation_Exp1 = 6,
    AkCurveInterpolation_SineRecip = 7,
    AkCurveInterpolation_Exp3 = 8,
    AkCurveInterpolation_Constant = 9,
}

[Flags]
public enum AkCallbackType
{
    AK_EndOfEvent = 0x1,
    AK_Duration = 0x8,
    AK_MusicPlayStarted = 0x80000,
}

public enum AkActionOnEventType
{
    AkActionOnEventType_Stop = 0,
    AkActionOnEventType_Pause = 1,
    AkActionOnEventType_Resume = 2,
    AkActionOnEventType_Break = 3,
    AkActionOnEventType_ReleaseEnvelope = 4,
}

public enum AkPanningRule
{
    AkPanningRule_Speakers = 0,
    AkPanningRule_Headphones = 1,
}

public enum AkMultiPositionType
{
    MultiPositionType_SingleSource,
    MultiPositionType_MultiSources,
    MultiPositionType_MultiDirections,
}

public enum WwiseObjectType
{
    None,
    AcousticTexture,
    AuxBus,
    Bus,
    DialogueEvent,
    Event,
    GameParameter,
    Soundbank,
    State,
    StateGroup,
    Switch,
    SwitchGroup,
    Trigger,
}

public class AkCallbackInfo
{
}

/// <summary>What an AK_EndOfEvent or AK_Duration callback carries.</summary>
public class AkEventCallbackInfo : AkCallbackInfo
{
    /// <summary>
    /// This stub carries only the playing id; the Wwise class also carries the event id, and its
    /// base class carries the cookie and the game object.
    /// </summary>
    public uint playingID;
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);

    public class InitializationSettings
    {
    }
}

public class AkInitializationSettings
{
    public uint maxNumPaths = 255;
}

public class AkSpatialAudioInitSettings
{
}

public class AkCommunicationSettings
{
}

/// <summary>The integration's settings object, with the settings blocks the engine starts from.</summary>
public class AkWwiseInitializationSettings
{
    public AkPanningRule DefaultPanningRule;
    public uint numDefaultOutputConfigurations = 4;
    public string SoundbankPath = "Audio/GeneratedSoundBanks";
    public AkInitializationSettings InitializationSettings = new AkInitializationSettings();
    public AkSpatialAudioInitSettings SpatialAudioSettings = new AkSpatialAudioInitSettings();
    public AkCommunicationSettings CommunicationSettings = new AkCommunicationSettings();
    public AkCallbackManager.InitializationSettings CallbackManagerInitializationSettings = new AkCallbackManager.InitializationSettings();
}

public interface IAkInitializationSettingsPreprocessor
{
    AkInitializationSettings Preprocess(AkInitializationSettings original);
    AkSpatialAudioInitSettings Preprocess(AkSpatialAudioInitSettings original);
    AkCommunicationSettings Preprocess(AkCommunicationSettings original);
    AkCallbackManager.InitializationSettings Preprocess(AkCallbackManager.InitializationSettings original);
}

public class AkAudioListener : MonoBehaviour
{
}

public class AkPositionArray
{
    readonly List<(Vector3 position, Vector3 front, Vector3 top)> m_positions = new List<(Vector3, Vector3, Vector3)>();

    public AkPositionArray(uint capacity) => Capacity = capacity;

    public uint Capacity { get; }
    public int Count => m_positions.Count;
    public (Vector3 position, Vector3 front, Vector3 top) this[int index] => m_positions[index];

    public void Add(Vector3 position, Vector3 front, Vector3 top)
    {
        // A position added once Count has reached Capacity is silently dropped in this stub,
        // whereas the Wwise AkPositionArray throws IndexOutOfRangeException.
        if (m_positions.Count < Capacity) m_positions.Add((position, front, top));
    }

    public void Reset() => m_positions.Clear();
}

public class AkAuxSendArray
{
}

/// <summary>The playlist of a dynamic sequence, edited between lock and unlock.</summary>
public class AkPlaylist
{
    internal readonly List<uint> Items = new List<uint>();

    public bool Enqueue(uint in_audioNodeID)
    {
        Items.Add(in_audioNodeID);
        return true;
    }
}

namespace AK.Wwise
{
    public class CallbackFlags
    {
        public uint value;
    }

    public class Switch
    {
        public uint GroupId;
        public uint Id;
    }
}
