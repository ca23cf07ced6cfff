/// <summary>
/// Each mission class maps a mission index from 0 to Size-1 to a completion test on counters and
/// flags read from the UnlockManager singleton at the moment of the call. Text calls Done on every
/// call, so the label switches from the pending goal to the completed wording as soon as the
/// underlying counter or flag changes. Indexes outside the handled range make Done return false and
/// Text return an empty string. Missions.For is the entry point: it builds the class for an
/// alliance and returns null for any alliance it does not list, so callers must check before using
/// the result.
/// </summary>
public class MissionsUSA : IMissions {
    /// <summary>
    /// Callers are expected to loop from 0 to Size-1; here that covers four cases, and the three-,
    /// two-, and two-mission classes below use smaller sizes.
    /// </summary>
    public int Size { get { return 4; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            // A played counter above zero means at least one game was started with this alliance.
            case 0: return u.playedUSA > 0;
            case 1: return u.wonUSA > 0;
            // The threshold of more than one means at least two wins. For example, wonUSA of 2
            // completes both case 1 and case 2, while wonUSA of 1 completes only case 1.
            case 2: return u.wonUSA > 1;
            case 3: return u.conqueredSouthAmerica;
        }
        // An index outside 0..3 falls through the switch and counts as not done.
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
            // Once done, the label shows the name of another alliance instead of the goal text
            // "win x2".
            case 2: return (Done(2)) ? "russia" : "win x2";
            // The fourth mission depends on a region-wide flag, not on a counter for this
            // alliance.
            case 3: return (Done(3)) ? "brazil" : "conquer s.america";
        }
        // An unknown index yields an empty label rather than throwing.
        return "";
    }
}

public class MissionsWesternEurope : IMissions {
    public int Size { get { return 4; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedWE > 0;
            case 1: return u.wonWE > 0;
            case 2: return u.wonWE > 1;
            // This alliance's region mission reads the conqueredAfrica flag, matching the "conquer
            // africa" label below.
            case 3: return u.conqueredAfrica;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
            case 2: return (Done(2)) ? "india&pakistan" : "win x2";
            case 3: return (Done(3)) ? "south africa" : "conquer africa";
        }
        return "";
    }
}

public class MissionsNorthKorea : IMissions {
    public int Size { get { return 4; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedNK > 0;
            case 1: return u.wonNK > 0;
            case 2: return u.wonNK > 1;
            case 3: return u.conqueredOzeania;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
            case 2: return (Done(2)) ? "israel" : "win x2";
            case 3: return (Done(3)) ? "australia" : "conquer ozeania";
        }
        return "";
    }
}

public class MissionsRussia : IMissions {
    /// <summary>
    /// Russia has no region mission, so only indexes 0 to 2 are valid.
    /// </summary>
    public int Size { get { return 3; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedRussia > 0;
            case 1: return u.wonRussia > 0;
            case 2: return u.wonRussia > 1;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
            case 2: return (Done(2)) ? "china" : "win x2";
        }
        return "";
    }
}

public class MissionsIndiaPakistan : IMissions {
    public int Size { get { return 3; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedIP > 0;
            case 1: return u.wonIP > 0;
            // Unlike the other third missions, completion here comes from the unlockedIran flag
            // rather than a second-win count.
            case 2: return u.unlockedIran;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
            case 2: return (Done(2)) ? "iran" : "win x2";
        }
        return "";
    }
}

public class MissionsIsrael : IMissions {
    /// <summary>
    /// Two-mission alliances only track whether they have been played and won.
    /// </summary>
    public int Size { get { return 2; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedIsrael > 0;
            case 1: return u.wonIsrael > 0;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
        }
        return "";
    }
}

public class MissionsBrasil : IMissions {
    public int Size { get { return 2; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedBrazil > 0;
            case 1: return u.wonBrazil > 0;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
        }
        return "";
    }
}

public class MissionsSouthAfrica : IMissions {
    public int Size { get { return 2; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedSA > 0;
            case 1: return u.wonSA > 0;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
        }
        return "";
    }
}

/// <summary>
/// This class has no access modifier, so it is internal to the assembly, but For can still hand it
/// out through the IMissions interface.
/// </summary>
class MissionsAustralia : IMissions {
    public int Size { get { return 2; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedAustralia > 0;
            case 1: return u.wonAustralia > 0;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
        }
        return "";
    }
}

public class MissionsChina : IMissions {
    public int Size { get { return 2; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedChina > 0;
            case 1: return u.wonChina > 0;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
        }
        return "";
    }
}

public class MissionsIran : IMissions {
    public int Size { get { return 2; } }
    public bool Done(int nr) {
        UnlockManager u = UnlockManager.Instance;
        switch (nr) {
            case 0: return u.playedIran > 0;
            case 1: return u.wonIran > 0;
        }
        return false;
    }

    public string Text(int nr) {
        switch (nr) {
            case 0: return (Done(0)) ? "played" : "play";
            case 1: return (Done(1)) ? "won" : "win";
        }
        return "";
    }
}

public class Missions {
    /// <summary>
    /// Every call creates a new instance. The mission classes hold no fields, so the cost is small
    /// and every Done or Text call still reads live UnlockManager values.
    /// </summary>
    public static IMissions For(AI.Alliance.Name alliance) {
        switch (alliance) {
            case AI.Alliance.Name.USA: return new MissionsUSA();
            case AI.Alliance.Name.WesternEurope: return new MissionsWesternEurope();
            case AI.Alliance.Name.NorthKorea: return new MissionsNorthKorea();
            case AI.Alliance.Name.Russia: return new MissionsRussia();
            case AI.Alliance.Name.IndiaPakistan: return new MissionsIndiaPakistan();
            case AI.Alliance.Name.Israel: return new MissionsIsrael();
            case AI.Alliance.Name.Brasil: return new MissionsBrasil();
            case AI.Alliance.Name.SouthAfrica: return new MissionsSouthAfrica();
            case AI.Alliance.Name.Australia: return new MissionsAustralia();
            case AI.Alliance.Name.China: return new MissionsChina();
            case AI.Alliance.Name.Iran: return new MissionsIran();
        }
        // Alliances without a case here, including any added to the enum later, get null.
        return null;
    }
}
