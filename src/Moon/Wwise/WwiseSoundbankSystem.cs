using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Ak.Wwise.Manifest;
using Moon.Common;
using Moon.Common.Log;
using UnityEngine;

namespace Moon.Wwise;

/// <summary>
/// Loads and unloads Wwise sound banks and packages by name; Initialize takes the Wwise
/// initialization settings before any load.
/// </summary>
public class WwiseSoundBankSystem
{
    readonly HashSet<string> m_loadedBanks = new HashSet<string>();
    string m_folder;
    bool m_loadPending;

    /// <summary>
    /// Points the engine and the manifest resolver at the banks folder and reads its manifest; the
    /// engine is not started yet, so the banks and packages found there are loaded by the first
    /// Update once it runs.
    /// </summary>
    public void Initialize(AkWwiseInitializationSettings config)
    {
        this.Log();
        m_folder = Path.Combine(Application.streamingAssetsPath, config.SoundbankPath);
        AkSoundEngine.SetBasePath(m_folder);
        SoundbanksInfoMediaResolver.PathToSoundbanksInfo = Path.Combine(m_folder, "SoundbanksInfo.json");
        WwiseMediaLookup.ReloadSoundBanksInfo();
        m_loadPending = true;
    }

    private void LoadAllBanksFromDisk()
    {
        foreach (var name in GetAllBanksFromDisk())
            Load(name);
    }

    public void Load(string name)
    {
        var result = AkSoundEngine.LoadBank(name, out _);
        if (result == AKRESULT.AK_Success)
            m_loadedBanks.Add(name);
        else
            Wwise.LogError($"[Wwise] Unable to load sound bank {name}: {result}");
    }

    public void Unload(string name)
    {
        var result = AkSoundEngine.UnloadBank(name);
        m_loadedBanks.Remove(name);
        if (result != AKRESULT.AK_Success)
            this.LogWarning($"Unable to unload sound bank {name}: {result}");
    }

    /// <summary>
    /// Unloads every loaded bank, then every package.
    /// </summary>
    public void UnloadAll()
    {
        foreach (var name in m_loadedBanks.ToList())
            Unload(name);
        AkSoundEngine.UnloadAllFilePackages();
    }

    /// <summary>
    /// Returns a Wwise AKRESULT for the attempt to load every package found on disk.
    /// </summary>
    private global::AKRESULT TryLoadAllPacks()
    {
        var result = AKRESULT.AK_Success;
        foreach (var file in GetAllPacksFromDisk())
        {
            var packResult = AkSoundEngine.LoadFilePackage(file, out _);
            if (packResult != AKRESULT.AK_Success)
                result = packResult;
        }
        return result;
    }

    /// <summary>
    /// Bank names (file names without .bnk); Init goes first, as the engine needs it before any other bank.
    /// </summary>
    private HashSet<string> GetAllBanksFromDisk()
    {
        return new HashSet<string>(Directory.GetFiles(m_folder, "*.bnk").Select(Path.GetFileNameWithoutExtension)
            .OrderBy(name => name != "Init"));
    }

    private HashSet<string> GetAllPacksFromDisk()
    {
        return new HashSet<string>(Directory.GetFiles(m_folder, "*.pck").Select(Path.GetFileName));
    }

    /// <summary>
    /// Runs the package load and the bank load again over the sets found on disk.
    /// </summary>
    public void ReloadPacksAndBanks()
    {
        // The first load, from Update, has nothing to unload.
        if (!m_loadPending)
            UnloadAll();
        m_loadPending = false;
        var result = TryLoadAllPacks();
        if (result != AKRESULT.AK_Success)
            this.LogWarning($"Unable to load every package: {result}");
        LoadAllBanksFromDisk();
    }

    public void Update()
    {
        if (m_loadPending && AkSoundEngine.IsInitialized())
            ReloadPacksAndBanks();
    }

    public void Dispose()
    {
        m_loadPending = false;
        UnloadAll();
    }
}
