using EASE.Address.Objects;

namespace EASE.Address
{
    /// <summary>
    /// Exporter that writes a print version of a project to a file
    /// </summary>
    public interface IExporter
    {
        void CreatePrintVersion();

        /// <summary>
        /// The exporter's properties are write-only, so callers cannot read back what they set.
        /// </summary>
        bool Cancel { set; }

        string Filename { set; }

        Project Project { set; }
    }
}
