/*
 * Keeps the player's per-nation played and won counts, conquest flags and achievement flags in
 * memory, and mirrors them to persistent preferences through PlayerPrefsCommon. From these it
 * works out which nations are unlocked, which numbered goals are met and a completion percentage.
 * LoadState merges stored values into the fields, taking the larger count or OR-ing each flag, and
 * rebuilds the derived unlocks. It then runs a one-time consistency pass and a one-time migration
 * of the deciphered-character record, and refreshes the percentage. SaveState writes the fields
 * back and, when a win count has just reached two, starts the matching unlock coroutine on the
 * Menuswitcher that Start fetches, so both methods must run after Start.
 */
using EvdarelCommon;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity component that also acts as a singleton; the static reference is overwritten by whichever
/// instance's Awake ran last.
/// </summary>
public class UnlockManager : MonoBehaviour
{
    /// <summary>
    /// Per-nation counters, one played and one won value per suffix; LoadState only ever raises
    /// them to the stored value, and DiscrepancyCheck is the one place in this class that lowers
    /// them.
    /// </summary>
    public int played, won, lost, playedUSA, playedWE, playedNK, playedRussia, playedIP, playedIsrael, playedBrazil, playedSA, playedAustralia, playedChina, playedIran,
        wonUSA, wonWE, wonNK, wonRussia, wonIP, wonIsrael, wonBrazil, wonSA, wonAustralia, wonChina, wonIran;
    /// <summary>
    /// Conquest flags that unlock the Brazil, SA and Australia nations; each is loaded as
    /// stored-or-current, so once true it stays true unless DiscrepancyCheck clears it.
    /// </summary>
    public bool conqueredSouthAmerica, conqueredAfrica, conqueredOzeania;

    /// <summary>
    /// The unlocked flags, the two all-countries flags and the played-N-games flags are rebuilt
    /// from the counters on every LoadState. foundTrueEnding, the wonAgainst flags and
    /// decipheredMessage are persisted individually and OR-ed on load.
    /// </summary>
    public bool unlockedRussia, unlockedBrazil, unlockedSA, unlockedIndia, unlockedIsrael, unlockedAustralia, unlockedChina, unlockedIran, unlockedAllCountries, wonAllCountries,
        foundTrueEnding, wonAgainstEight, wonAgainstNine, wonAgainstTen, decipheredMessage, played10games, played20games, played50games, usedTwitter, usedFacebook, lookedAtCredits;

    public bool[] unlockarray = new bool[11];

    /// <summary>
    /// Record of deciphered characters; LoadState replaces it with the stored string only when the
    /// stored one is longer, so a shorter stored value never overwrites what is held in memory.
    /// </summary>
    public string decryptedChars = string.Empty;

    /// <summary>
    /// Completion score from 0 to 100, built by calculateTotalPercentage from 40 conditions worth
    /// 2.5 each.
    /// </summary>
    public float totalpercentage;


    //only migrate data once
    Menuswitcher menuswitcher;
    /// <summary>
    /// Zero until the one-time DiscrepancyCheck has run; read from the "startuprecalculated3"
    /// preference in Awake and set to 1 in both memory and that preference after the check.
    /// </summary>
    int recalculateonstartup;

    /// <summary>
    /// Backing field for Instance; it is null until some UnlockManager has run Awake.
    /// </summary>
    static UnlockManager instance;

    void Awake()
    {
        // Awake assigns the singleton, builds two text styles and reads the startup flag; it does
        // not touch the Menuswitcher, which is only fetched in Start.
        instance = this;

        redStyle = new GUIStyle();
        redStyle.normal.textColor = Color.red;

        greenStyle = new GUIStyle();
        greenStyle.normal.textColor = Color.green;

        // Read through PlayerPrefs directly; a missing key reads as 0, which makes the consistency
        // pass run on the first LoadState.
        recalculateonstartup = PlayerPrefs.GetInt("startuprecalculated3");
    }

    private void Start()
    {
        // LoadState's migration and SaveState's unlock coroutines dereference this field, so
        // neither may be called before Start has run; Shell.Instance must already exist at this
        // point.
        menuswitcher = Shell.Instance.Menuswitcher;
    }

    public bool GetBool(string key)
    {
        // Any stored value above zero counts as true; a missing key defaults to 0 and so reads as
        // false.
        return PlayerPrefsCommon.GetInt(key, 0) > 0;
    }

    public void SetBool(string key, bool val)
    {
        // Stores flags as 1 or 0 so that GetBool can read them back.
        PlayerPrefsCommon.SetInt(key, val ? 1 : 0);
    }

    /// <summary>
    /// The merge step by itself only adds progress, because counts keep the larger value and flags
    /// are OR-ed. The only removals come from the one-time DiscrepancyCheck further down.
    /// </summary>
    public void LoadState()
    {
        // Mathf.Max keeps whichever value is higher: a stored 3 against an in-memory 5 leaves 5,
        // and a stored 4 against 0 after a fresh start gives 4.
        playedUSA = Mathf.Max(PlayerPrefsCommon.GetInt("playedUSA", 0), this.playedUSA);
        playedWE = Mathf.Max(PlayerPrefsCommon.GetInt("playedWE", 0), this.playedWE);
        playedNK = Mathf.Max(PlayerPrefsCommon.GetInt("playedNK", 0), this.playedNK);
        playedRussia = Mathf.Max(PlayerPrefsCommon.GetInt("playedRussia", 0), this.playedRussia);
        playedIP = Mathf.Max(PlayerPrefsCommon.GetInt("playedIP", 0), this.playedIP);
        playedIsrael = Mathf.Max(PlayerPrefsCommon.GetInt("playedIsrael", 0), this.playedIsrael);
        playedBrazil = Mathf.Max(PlayerPrefsCommon.GetInt("playedBrazil", 0), this.playedBrazil);
        playedSA = Mathf.Max(PlayerPrefsCommon.GetInt("playedSA", 0), this.playedSA);
        playedAustralia = Mathf.Max(PlayerPrefsCommon.GetInt("playedAustralia", 0), this.playedAustralia);
        playedChina = Mathf.Max(PlayerPrefsCommon.GetInt("playedChina", 0), this.playedChina);
        playedIran = Mathf.Max(PlayerPrefsCommon.GetInt("playedIran", 0), this.playedIran);


        wonUSA = Mathf.Max(PlayerPrefsCommon.GetInt("wonUSA", 0), this.wonUSA);
        wonWE = Mathf.Max(PlayerPrefsCommon.GetInt("wonWE", 0), this.wonWE);
        wonNK = Mathf.Max(PlayerPrefsCommon.GetInt("wonNK", 0), this.wonNK);
        wonRussia = Mathf.Max(PlayerPrefsCommon.GetInt("wonRussia", 0), this.wonRussia);
        wonIP = Mathf.Max(PlayerPrefsCommon.GetInt("wonIP", 0), this.wonIP);
        wonIsrael = Mathf.Max(PlayerPrefsCommon.GetInt("wonIsrael", 0), this.wonIsrael);
        wonBrazil = Mathf.Max(PlayerPrefsCommon.GetInt("wonBrazil", 0), this.wonBrazil);
        wonSA = Mathf.Max(PlayerPrefsCommon.GetInt("wonSA", 0), this.wonSA);
        wonAustralia = Mathf.Max(PlayerPrefsCommon.GetInt("wonAustralia", 0), this.wonAustralia);
        wonChina = Mathf.Max(PlayerPrefsCommon.GetInt("wonChina", 0), this.wonChina);
        wonIran = Mathf.Max(PlayerPrefsCommon.GetInt("wonIran", 0), this.wonIran);


        // OR with the current value keeps a conquest made in memory even when storage does not
        // have it yet.
        conqueredSouthAmerica = GetBool("conqueredSouthAmerica") || conqueredSouthAmerica;
        conqueredAfrica = GetBool("conqueredAfrica") || conqueredAfrica;
        conqueredOzeania = GetBool("conqueredOzeania") || conqueredOzeania;

        // A follow-up nation unlocks after at least two wins with its predecessor: two USA wins
        // unlock Russia, two Russia wins unlock China, and so on. A single win is not enough
        // because the test is greater than 1.
        unlockedRussia = wonUSA > 1;
        unlockedIndia = wonWE > 1;
        unlockedIsrael = wonNK > 1;
        // These three unlocks come from conquest flags rather than win counts.
        unlockedBrazil = conqueredSouthAmerica;
        unlockedSA = conqueredAfrica;
        unlockedAustralia = conqueredOzeania;
        unlockedChina = wonRussia > 1;
        unlockedIran = wonIP > 1;

        // Sum of all played counters at this point; with 12 games in total, played10games becomes
        // true and the other two stay false.
        var NrOfGames = this.NrOfGames();
        played10games = NrOfGames >= 10;
        played20games = NrOfGames >= 20;
        played50games = NrOfGames >= 50;

        // True only when all eight non-starter nations are unlocked; the three starter alliances
        // are always available and take no part.
        unlockedAllCountries = unlockedRussia && unlockedIndia && unlockedIsrael && unlockedBrazil && unlockedSA && unlockedAustralia && unlockedChina && unlockedIran;

        // Requires at least one win with each of the eleven nations; one nation with zero wins
        // keeps it false.
        wonAllCountries = wonUSA > 0 && wonWE > 0 && wonNK > 0 && wonRussia > 0 && wonIP > 0 && wonIsrael > 0 && wonBrazil > 0 && wonSA > 0 && wonAustralia > 0 && wonChina > 0 && wonIran > 0;

        foundTrueEnding = GetBool("foundTrueEnding") || foundTrueEnding;
        wonAgainstEight = GetBool("wonAgainstEight") || wonAgainstEight;
        wonAgainstNine = GetBool("wonAgainstNine") || wonAgainstNine;
        wonAgainstTen = GetBool("wonAgainstTen") || wonAgainstTen;
        decipheredMessage = GetBool("decipheredMessage")|| decipheredMessage;

        // One-time migration: it runs only while no "decryptedChars" key exists, and the SetString
        // at its end creates that key so later loads skip it.
        if (!EvdarelCommon.PlayerPrefsCommon.HasKey("decryptedChars"))
        {
            Debug.Log("one time crypto migration");

            // Old record read from the "decode" key; it is empty when that key is absent, and then
            // nothing is removed below.
            var decrypted_old = EvdarelCommon.PlayerPrefsCommon.GetString("decode", string.Empty);
            // Copies the cypher's keys into an array and joins them with no separator into one
            // string.
            var chars = new string[menuswitcher.cypher.Keys.Count];
            menuswitcher.cypher.Keys.CopyTo(chars, 0);
            var undecrypted_new = string.Join(string.Empty, chars);
            // Each character of the old record is removed from the joined string wherever it
            // occurs. For example, keys joined as "abc" with an old record "b" leave "ac", and
            // that result is stored under the new key.
            for (int i = 0; i < decrypted_old.Length; i++)
            {
                var newDec = decrypted_old[i].ToString();
                undecrypted_new = undecrypted_new.Replace(newDec, string.Empty);
            }

            EvdarelCommon.PlayerPrefsCommon.SetString("decryptedChars", undecrypted_new);
        }

        // Runs the consistency pass only while the flag read in Awake is 0; DiscrepancyCheck ends
        // in SaveState, so corrected values are written before the flag is set.
        if (recalculateonstartup == 0)
        {
            DiscrepancyCheck();
            recalculateonstartup = 1;
            PlayerPrefs.SetInt("startuprecalculated3", 1);
        }

        // Reads the stored record with the in-memory value as the default, so a missing key leaves
        // decryptedChars unchanged; otherwise the longer of the two is kept.
        string fromCloud = EvdarelCommon.PlayerPrefsCommon.GetString("decryptedChars", decryptedChars);
        if (fromCloud.Length > decryptedChars.Length)
        {
            decryptedChars = fromCloud;
        }

        // Recomputed last so the score uses the counters and flags as left by the steps above.
        calculateTotalPercentage ();
    }



    /// <summary>
    /// Writes in-memory progress back. Each checked won value is compared with its stored value
    /// before being overwritten, and that comparison is how a freshly reached second win is
    /// detected.
    /// </summary>
    public void SaveState()
    {
        // Played counters are written unconditionally; nothing in this method depends on them.
        PlayerPrefsCommon.SetInt("playedUSA", playedUSA);
        PlayerPrefsCommon.SetInt("playedWE", playedWE);
        PlayerPrefsCommon.SetInt("playedNK", playedNK);
        PlayerPrefsCommon.SetInt("playedRussia", playedRussia);
        PlayerPrefsCommon.SetInt("playedIP", playedIP);
        PlayerPrefsCommon.SetInt("playedIsrael", playedIsrael);
        PlayerPrefsCommon.SetInt("playedBrazil", playedBrazil);
        PlayerPrefsCommon.SetInt("playedSA", playedSA);
        PlayerPrefsCommon.SetInt("playedAustralia", playedAustralia);
        PlayerPrefsCommon.SetInt("playedChina", playedChina);
        PlayerPrefsCommon.SetInt("playedIran", playedIran);

        // Shows the unlock screen only on the exact step from one stored win to two in memory; a
        // jump from 0 to 2 in one save, or a third win, starts no coroutine.
        bool unlockRussia = wonUSA == 2 && PlayerPrefsCommon.GetInt("wonUSA", 0) == 1;
        if (unlockRussia)
            StartCoroutine(menuswitcher.ShowUnlockMenu(AI.Alliance.Name.Russia));
        // Must come after the comparison above, otherwise the stored value would already equal 2
        // and the unlock would never be shown.
        PlayerPrefsCommon.SetInt("wonUSA", wonUSA);

        bool unlockIndia = wonWE == 2 && PlayerPrefsCommon.GetInt("wonWE", 0) == 1;
        if (unlockIndia)
            StartCoroutine(menuswitcher.ShowUnlockMenu(AI.Alliance.Name.IndiaPakistan));
        PlayerPrefsCommon.SetInt("wonWE", wonWE);

        bool unlockIsrael = wonNK == 2 && PlayerPrefsCommon.GetInt("wonNK", 0) == 1;
        if (unlockIsrael)
            StartCoroutine(menuswitcher.ShowUnlockMenu(AI.Alliance.Name.Israel));
        PlayerPrefsCommon.SetInt("wonNK", wonNK);

        bool unlockChina = wonRussia == 2 && PlayerPrefsCommon.GetInt("wonRussia", 0) == 1;
        if (unlockChina)
            StartCoroutine(menuswitcher.ShowUnlockMenu(AI.Alliance.Name.China));
        PlayerPrefsCommon.SetInt("wonRussia", wonRussia);

        bool unlockIran = wonIP == 2 && PlayerPrefsCommon.GetInt("wonIP", 0) == 1;
        if (unlockIran)
            StartCoroutine(menuswitcher.ShowUnlockMenu(AI.Alliance.Name.Iran));
        PlayerPrefsCommon.SetInt("wonIP", wonIP);
        // The remaining won counters are written without any unlock check.
        PlayerPrefsCommon.SetInt("wonIsrael", wonIsrael);
        PlayerPrefsCommon.SetInt("wonBrazil", wonBrazil);
        PlayerPrefsCommon.SetInt("wonSA", wonSA);
        PlayerPrefsCommon.SetInt("wonAustralia", wonAustralia);
        PlayerPrefsCommon.SetInt("wonChina", wonChina);
        PlayerPrefsCommon.SetInt("wonIran", wonIran);


        // Flags go out through SetBool as 1 or 0, matching how LoadState reads them with GetBool.
        SetBool("conqueredSouthAmerica", conqueredSouthAmerica);
        SetBool("conqueredAfrica", conqueredAfrica);
        SetBool("conqueredOzeania", conqueredOzeania);
        
        SetBool("foundTrueEnding", foundTrueEnding);
        SetBool("wonAgainstEight", wonAgainstEight);
        SetBool("wonAgainstNine", wonAgainstNine);
        SetBool("wonAgainstTen", wonAgainstTen);
        SetBool("decipheredMessage", decipheredMessage);

        PlayerPrefs.SetString("decryptedChars", decryptedChars);
        // Flushes the writes made through PlayerPrefsCommon.
        PlayerPrefsCommon.Save();

        // Refreshed after saving so the score matches the values just written.
        calculateTotalPercentage();
    }

    /// <summary>
    /// Adds 2.5 for each of 40 conditions: 22 played-or-won checks over the eleven nations, 8
    /// unlocks and 10 achievement flags. Full completion therefore gives exactly 100, and a player
    /// who has only played and won once with USA scores 5.
    /// </summary>
    private void calculateTotalPercentage()
    {
        // Reset first because every call rebuilds the score from scratch rather than adding to the
        // old value.
        totalpercentage = 0;

        //attacked countries:
        if (playedUSA > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonUSA > 0)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedRussia)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedBrazil)
        {
            totalpercentage += 2.5f;
        }

        if (playedWE > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonWE > 0)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedSA)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedIndia)
        {
            totalpercentage += 2.5f;
        }

        if (playedNK > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonNK > 0)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedIsrael)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedAustralia)
        {
            totalpercentage += 2.5f;
        }

        if (playedRussia > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonRussia > 0)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedChina)
        {
            totalpercentage += 2.5f;
        }

        if (playedIP > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonIP > 0)
        {
            totalpercentage += 2.5f;
        }

        if (unlockedIran)
        {
            totalpercentage += 2.5f;
        }

        if (playedIsrael > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonIsrael > 0)
        {
            totalpercentage += 2.5f;
        }

        if (playedBrazil > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonBrazil > 0)
        {
            totalpercentage += 2.5f;
        }

        if (playedSA > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonSA > 0)
        {
            totalpercentage += 2.5f;
        }

        if (playedAustralia > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonAustralia > 0)
        {
            totalpercentage += 2.5f;
        }

        if (playedChina > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonChina > 0)
        {
            totalpercentage += 2.5f;
        }

        if (playedIran > 0)
        {
            totalpercentage += 2.5f;
        }

        if (wonIran > 0)
        {
            totalpercentage += 2.5f;
        }

        //unlockedCountries
        if (unlockedAllCountries)
        {
            totalpercentage += 2.5f;
        }

        //winAllCountries
        if (wonAllCountries)
        {
            totalpercentage += 2.5f;
        }

        if (foundTrueEnding)
        {
            totalpercentage += 2.5f;
        }

        if (wonAgainstEight)
        {
            totalpercentage += 2.5f;
        }

        if (wonAgainstNine)
        {
            totalpercentage += 2.5f;
        }

        if (wonAgainstTen)
        {
            totalpercentage += 2.5f;
        }

        if (decipheredMessage)
        {
            totalpercentage += 2.5f;
        }

        if (played10games)
        {
            totalpercentage += 2.5f;
        }

        if (played20games)
        {
            totalpercentage += 2.5f;
        }

        if (played50games)
        {
            totalpercentage += 2.5f;
        }
    }

    public bool CheckLineAvailability(int nr, AI.Alliance.Name alliance)
    {
        // A mission line exists when its index is below the size reported by the alliance's
        // mission set; negative indexes are not rejected here.
        return nr < Missions.For(alliance).Size;
    }

    /// <summary>
    /// Maps goal numbers 0 to 39 to the same 40 conditions that calculateTotalPercentage scores, so
    /// each finished goal is worth 2.5 percent; any other number, including negatives, returns
    /// false.
    /// </summary>
    public bool CheckGoalFinish(int mission)
    {
        switch (mission)
        {
            case 0: return unlockedRussia;
            case 1: return unlockedBrazil;
            case 2: return unlockedIndia;
            case 3: return unlockedSA;
            case 4: return unlockedIsrael;
            case 5: return unlockedAustralia;
            case 6: return unlockedChina;
            case 7: return unlockedIran;
            case 8: return unlockedAllCountries;
            case 9: return wonAllCountries;
            case 10: return wonAgainstEight;
            case 11: return wonAgainstNine;
            case 12: return wonAgainstTen;
            case 13: return decipheredMessage;
            case 14: return played10games;
            case 15: return played20games;
            case 16: return played50games;
            case 17: return foundTrueEnding;
            // From 18 on, goals come in pairs per nation: even numbers test for a played game, odd
            // numbers for a win.
            case 18: return playedUSA > 0;
            case 19: return wonUSA > 0;
            case 20: return playedWE > 0;
            case 21: return wonWE > 0;
            case 22: return playedNK > 0;
            case 23: return wonNK > 0;
            case 24: return playedRussia > 0;
            case 25: return wonRussia > 0;
            case 26: return playedIP > 0;
            case 27: return wonIP > 0;
            case 28: return playedIsrael > 0;
            case 29: return wonIsrael > 0;
            case 30: return playedChina > 0;
            case 31: return wonChina > 0;
            case 32: return playedIran > 0;
            case 33: return wonIran > 0;
            case 34: return playedBrazil > 0;
            case 35: return wonBrazil > 0;
            case 36: return playedSA > 0;
            case 37: return wonSA > 0;
            case 38: return playedAustralia > 0;
            case 39: return wonAustralia > 0;
            default: return false;
        }
    }

    public bool CheckLineDone(int nr, AI.Alliance.Name alliance)
    {
        // Delegates to the alliance's mission set without any range check on nr;
        // CheckLineAvailability is the method here that tests the range.
        return Missions.For(alliance).Done(nr);
    }

    public string CheckLineMessage(int nr, AI.Alliance.Name alliance)
    {
        // Returns the mission set's text for that line, passing nr on unchecked like
        // CheckLineDone.
        return Missions.For(alliance).Text(nr);
    }

    public bool isAllianceUnlocked(AI.Alliance.Name alliance)
    {
        // The three starter alliances are always unlocked. The others follow the flags derived in
        // LoadState, so they read false until LoadState has run, unless a caller sets them
        // directly.
        switch (alliance)
        {
            case AI.Alliance.Name.USA: return true;
            case AI.Alliance.Name.WesternEurope: return true;
            case AI.Alliance.Name.NorthKorea: return true;
            case AI.Alliance.Name.Russia: return unlockedRussia;
            case AI.Alliance.Name.IndiaPakistan: return unlockedIndia;
            case AI.Alliance.Name.Israel: return unlockedIsrael;
            case AI.Alliance.Name.Brasil: return unlockedBrazil;
            case AI.Alliance.Name.SouthAfrica: return unlockedSA;
            case AI.Alliance.Name.Australia: return unlockedAustralia;
            case AI.Alliance.Name.China: return unlockedChina;
            case AI.Alliance.Name.Iran: return unlockedIran;
            default: return false;
        }
    }

    public int NrOfUnlockedNations()
    {
        // Starts at 3 for the always-unlocked starter alliances and adds one per unlocked flag, so
        // the result lies between 3 and 11.
        int nr = 3;
        if (unlockedRussia)
            nr++;
        if (unlockedIndia)
            nr++;
        if (unlockedIsrael)
            nr++;
        if (unlockedBrazil)
            nr++;
        if (unlockedSA)
            nr++;
        if (unlockedAustralia)
            nr++;
        if (unlockedChina)
            nr++;
        if (unlockedIran)
            nr++;
        return nr;
    }

    public int NrOfGames()
    {
        // Total of the eleven played counters; LoadState uses it for the played-N-games flags.
        int nr = 0;
        nr += playedUSA;
        nr += playedWE;
        nr += playedNK;
        nr += playedRussia;
        nr += playedIP;
        nr += playedIsrael;
        nr += playedBrazil;
        nr += playedSA;
        nr += playedAustralia;
        nr += playedChina;
        nr += playedIran;

        return nr;
    }

    /// <summary>
    /// Repairs counters and flags that contradict each other, writing each repaired counter or
    /// conquest flag to storage at once. The groups must run in this order: win clamps can remove
    /// unlocks, and removed unlocks then zero the play and win counts of the nations that depend on
    /// them.
    /// </summary>
    void DiscrepancyCheck()
    {
        // First group: a win recorded for a nation with no recorded play is reset to zero.
        if (wonUSA > 0 && playedUSA <= 0)
        {
            print("Win Discrepancy 1 in USA!");
            wonUSA = 0;
            PlayerPrefsCommon.SetInt("wonUSA", wonUSA);
        }

        if (wonWE > 0 && playedWE <= 0)
        {
            print("Win Discrepancy 1 in Europe!");
            wonWE = 0;
            PlayerPrefsCommon.SetInt("wonWE", wonWE);
        }
        if (wonNK > 0 && playedNK <= 0)
        {
            print("Win Discrepancy 1 in North Korea!");
            wonNK = 0;
            PlayerPrefsCommon.SetInt("wonNK", wonNK);
        }
        if (wonRussia > 0 && playedRussia <= 0)
        {
            print("Win Discrepancy 1 in Russia!");
            wonRussia = 0;
            PlayerPrefsCommon.SetInt("wonRussia", wonRussia);
        }
        if (wonIP > 0 && playedIP <= 0)
        {
            print("Win Discrepancy 1 in India!");
            wonIP = 0;
            PlayerPrefsCommon.SetInt("wonIP", wonIP);
        }
        if (wonIsrael > 0 && playedIsrael <= 0)
        {
            print("Win Discrepancy 1 in Israel!");
            wonIsrael = 0;
            PlayerPrefsCommon.SetInt("wonIsrael", wonIsrael);
        }
        if (wonBrazil > 0 && playedBrazil <= 0)
        {
            print("Win Discrepancy 1 in Brazil!");
            wonBrazil = 0;
            PlayerPrefsCommon.SetInt("wonBrazil", wonBrazil);
        }
        if (wonSA > 0 && playedSA <= 0)
        {
            print("Win Discrepancy 1 in Africa!");
            wonSA = 0;
            PlayerPrefsCommon.SetInt("wonSA", wonSA);
        }
        if (wonAustralia > 0 && playedAustralia <= 0)
        {
            print("Win Discrepancy 1 in Australia!");
            wonAustralia = 0;
            PlayerPrefsCommon.SetInt("wonAustralia", wonAustralia);
        }
        if (wonChina > 0 && playedChina <= 0)
        {
            print("Win Discrepancy 1 in China!");
            wonChina = 0;
            PlayerPrefsCommon.SetInt("wonChina", wonChina);
        }
        if (wonIran > 0 && playedIran <= 0)
        {
            print("Win Discrepancy 1 in Iran!");
            wonIran = 0;
            PlayerPrefsCommon.SetInt("wonIran", wonIran);
        }

        // Second group: wins are capped at the number of plays, so 5 wins with 3 plays become 3.
        if (wonUSA > playedUSA)
        {
            print("Win Discrepancy 2 in USA!");
            wonUSA = playedUSA;
            PlayerPrefsCommon.SetInt("wonUSA", wonUSA);
        }

        if (wonWE > playedWE)
        {
            print("Win Discrepancy 2 in Europe!");
            wonWE = playedWE;
            PlayerPrefsCommon.SetInt("wonWE", wonWE);
        }
        if (wonNK > playedNK)
        {
            print("Win Discrepancy 2 in North Korea!");
            wonNK = playedNK;
            PlayerPrefsCommon.SetInt("wonNK", wonNK);
        }
        if (wonRussia > playedRussia)
        {
            print("Win Discrepancy 2 in Russia!");
            wonRussia = playedRussia;
            PlayerPrefsCommon.SetInt("wonRussia", wonRussia);
        }
        if (wonIP > playedIP)
        {
            print("Win Discrepancy 2 in India!");
            wonIP = playedIP;
            PlayerPrefsCommon.SetInt("wonIP", wonIP);
        }
        if (wonIsrael > playedIsrael)
        {
            print("Win Discrepancy 2 in Israel!");
            wonIsrael = playedIsrael;
            PlayerPrefsCommon.SetInt("wonIsrael", wonIsrael);
        }
        if (wonBrazil > playedBrazil)
        {
            print("Win Discrepancy 2 in Brazil!");
            wonBrazil = playedBrazil;
            PlayerPrefsCommon.SetInt("wonBrazil", wonBrazil);
        }
        if (wonSA > playedSA)
        {
            print("Win Discrepancy 2 in Africa!");
            wonSA = playedSA;
            PlayerPrefsCommon.SetInt("wonSA", wonSA);
        }
        if (wonAustralia > playedAustralia)
        {
            print("Win Discrepancy 2 in Australia!");
            wonAustralia = playedAustralia;
            PlayerPrefsCommon.SetInt("wonAustralia", wonAustralia);
        }
        if (wonChina > playedChina)
        {
            print("Win Discrepancy 2 in China!");
            wonChina = playedChina;
            PlayerPrefsCommon.SetInt("wonChina", wonChina);
        }
        if (wonIran > playedIran)
        {
            print("Win Discrepancy 2 in Iran!");
            wonIran = playedIran;
            PlayerPrefsCommon.SetInt("wonIran", wonIran);
        }

        // When called from LoadState, these flags were just derived from the win counts, so a flag
        // is cleared here when a clamp above dropped its win count below 2. Unlock flags are only
        // changed in memory, not written to storage.
        if (wonUSA < 2 && unlockedRussia)
        {
            print("Unlock Discrepany in USA!");
            unlockedRussia = false;
        }

        if (wonWE < 2 && unlockedIndia)
        {
            print("Unlock Discrepany in Europe!");
            unlockedIndia = false;
        }
        if (wonNK < 2 && unlockedIsrael)
        {
            print("Unlock Discrepany in North Korea!");
            unlockedIsrael = false;
        }
        if (wonRussia < 2 && unlockedChina)
        {
            print("Unlock Discrepany in Russia!");
            unlockedChina = false;
        }
        if (wonIP < 2 && unlockedIran)
        {
            print("Unlock Discrepany in India!");
            unlockedIran = false;
        }

        // Each conquest flag is tied to a starter nation; a conquest without any play of that
        // starter is cleared and stored, so conqueredAfrica, for example, needs playedWE above
        // zero.
        if (conqueredSouthAmerica && playedUSA <= 0)
        {
            print("Conquered Discrepany for South America!");
            conqueredSouthAmerica = false;
            SetBool("conqueredSouthAmerica", conqueredSouthAmerica);
        }
        if (conqueredAfrica && playedWE <= 0)
        {
            print("Conquered Discrepany for Africa!");
            conqueredAfrica = false;
            SetBool("conqueredAfrica", conqueredAfrica);
        }
        if (conqueredOzeania && playedNK <= 0)
        {
            print("Conquered Discrepany for Ozeania!");
            conqueredOzeania = false;
            SetBool("conqueredOzeania", conqueredOzeania);
        }

        //Unlock discrepancy
        if (!conqueredSouthAmerica && unlockedBrazil)
        {
            // A conquest-based unlock is dropped when its conquest flag is false, including one
            // cleared just above.
            print("Unlock Discrepany for Brazil!");
            unlockedBrazil = false;
        }
        if (!conqueredAfrica && unlockedSA)
        {
            print("Unlock Discrepany for SA!");
            unlockedSA = false;
        }
        if (!conqueredOzeania && unlockedAustralia)
        {
            print("Unlock Discrepany for Australia!");
            unlockedAustralia = false;
        }


        /////////Play Discrepancy 1

        if (!unlockedRussia && playedRussia > 0)
        {
            // Third group: a nation that is not unlocked loses its play count and then its win
            // count, each written back at once.
            print("Play Discrepany for Russia!");
            playedRussia = 0;
            PlayerPrefsCommon.SetInt("playedRussia", playedRussia);
        }

        if (!unlockedRussia && wonRussia > 0)
        {
            print("Win Discrepancy 3 for Russia!");
            wonRussia = 0;
            PlayerPrefsCommon.SetInt("wonRussia", wonRussia);
        }

        if (!unlockedIndia && playedIP > 0)
        {
            print("Play Discrepany for India!");
            playedIP = 0;
            PlayerPrefsCommon.SetInt("playedIP", playedIP);
        }

        if (!unlockedIndia && wonIP > 0)
        {
            print("Win Discrepancy 3 for India!");
            wonIP = 0;
            PlayerPrefsCommon.SetInt("wonIP", wonIP);
        }

        if (!unlockedIsrael && playedIsrael > 0)
        {
            print("Play Discrepany for Israel!");
            playedIsrael = 0;
            PlayerPrefsCommon.SetInt("playedIsrael", playedIsrael);
        }

        if (!unlockedIsrael && wonIsrael > 0)
        {
            print("Win Discrepancy 3 for Israel!");
            wonIsrael = 0;
            PlayerPrefsCommon.SetInt("wonIsrael", wonIsrael);
        }

        if (!unlockedBrazil && playedBrazil > 0)
        {
            print("Play Discrepany for Brazil!");
            playedBrazil = 0;
            PlayerPrefsCommon.SetInt("playedBrazil", playedBrazil);
        }

        if (!unlockedBrazil && wonBrazil > 0)
        {
            print("Win Discrepancy 3 for Brazil!");
            wonBrazil = 0;
            PlayerPrefsCommon.SetInt("wonBrazil", wonBrazil);
        }

        if (!unlockedSA && playedSA > 0)
        {
            print("Play Discrepany for Africa!");
            playedSA = 0;
            PlayerPrefsCommon.SetInt("playedSA", playedSA);
        }

        if (!unlockedSA && wonSA > 0)
        {
            print("Win Discrepancy 3 for Africa!");
            wonSA = 0;
            PlayerPrefsCommon.SetInt("wonSA", wonSA);
        }

        if (!unlockedAustralia && playedAustralia > 0)
        {
            print("Play Discrepany for Australia!");
            playedAustralia = 0;
            PlayerPrefsCommon.SetInt("playedAustralia", playedAustralia);
        }

        if (!unlockedAustralia && wonAustralia > 0)
        {
            print("Win Discrepancy 3 for Australia!");
            wonAustralia = 0;
            PlayerPrefsCommon.SetInt("wonAustralia", wonAustralia);
        }

        if (!unlockedChina && playedChina > 0)
        {
            print("Play Discrepany for China!");
            playedChina = 0;
            PlayerPrefsCommon.SetInt("playedChina", playedChina);
        }

        if (!unlockedChina && wonChina > 0)
        {
            print("Win Discrepancy 3 for China!");
            wonChina = 0;
            PlayerPrefsCommon.SetInt("wonChina", wonChina);
        }

        if (!unlockedIran && playedIran > 0)
        {
            print("Play Discrepany for Iran!");
            playedIran = 0;
            PlayerPrefsCommon.SetInt("playedIran", playedIran);
        }

        if (!unlockedIran && wonIran > 0)
        {
            print("Win Discrepancy 3 for Iran!");
            wonIran = 0;
            PlayerPrefsCommon.SetInt("wonIran", wonIran);
        }

        print("DiscrepancyCheckisdone, I'm saving");
        // Ends with a full SaveState, so this call also needs the Menuswitcher from Start and may
        // start an unlock coroutine when a won count stands at 2 in memory and 1 in storage.
        SaveState();
    }


    /// <summary>
    /// Text styles built in Awake, one with red and one with green text.
    /// </summary>
    GUIStyle redStyle, greenStyle;
    bool showICloudShortcutpanel;
    float saveTime;


    //Singleton
    public static UnlockManager Instance
    {
        // Returns the instance assigned in the most recent Awake, or null before any has run.
        get { return instance; }
    }
}
