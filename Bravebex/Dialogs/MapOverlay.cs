namespace Bravebex.Dialogs
{
    /// <summary>
    /// Die Überlagerungen der Karte (HillShadeOverlayProvider.SetOverlay); Keine für keine.
    /// </summary>
    public enum MapOverlay
    {
        Keine,
        Schatten,
        Höhenlinien,
        SwissTopoWanderwege,
        VelolandSchweiz,
        VeloUndWanderwegeSchweiz,
        SwissTopoLFP1,
        SwissTopoLFP2,
        Wildruhezonen,
        MozCoverage
    }
}
