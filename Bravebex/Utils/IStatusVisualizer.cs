namespace Bravebex.Utils
{
    /// <summary>
    /// Zeigt den Fortschritt einer länger dauernden Arbeit an.
    /// </summary>
    public interface IStatusVisualizer
    {
        string StatusText { get; set; }

        void CloseVisualizer();
    }
}
