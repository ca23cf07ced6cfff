/*
 * Holds one alert's type and time, with its alliance, target continent and research strings.
 */
using System;

public class MenuSwitcherAlert
{
    public string attackAlliance { get; set; }

    public string targetContinent { get; set; }

    public Menuswitcher.AlertTypes type { get; set; }

    public DateTime time { get; set; }

    public string research { get; set; }
}
