using System.Collections.Generic;
using System.Xml.Serialization;
using Moon.Common;
using Moon.Common.Log;

namespace Moon.Wwise;

/// <summary>
/// Loads and unloads Wwise sound banks and packages by name; Initialize takes the Wwise
/// initialization settings before any load.
/// </summary>
public class WwiseSoundBankSystem
{
    public void Initialize(AkWwiseInitializationSettings config)
    {
    }

    private void LoadAllBanksFromDisk()
    {
    }

    public void Load(string name)
    {
    }

    public void Unload(string name)
    {
    }

    public void UnloadAll()
    {
    }

    /// <summary>
    /// Returns a Wwise AKRESULT for the attempt to load every package found on disk.
    /// </summary>
    private global::AKRESULT TryLoadAllPacks()
    {
        return default(global::AKRESULT);
    }

    private HashSet<string> GetAllBanksFromDisk()
    {
        return null;
    }

    private HashSet<string> GetAllPacksFromDisk()
    {
        return null;
    }

    /// <summary>
    /// Runs the package load and the bank load again over the sets found on disk.
    /// </summary>
    public void ReloadPacksAndBanks()
    {
    }

    public void Update()
    {
    }

    public void Dispose()
    {
    }
}
