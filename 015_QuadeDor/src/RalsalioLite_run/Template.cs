using static MA5G_generic_commands;

namespace QuadeDor.RalsalioLite_run
{
    /// <summary>
    /// One fingerprint template as the driver keeps it: captured by CmEnroll, sent to the GUI
    /// extension and the core's person (morpholite_fingerprint) as JSON, and read back from there
    /// when users are written to the terminal.
    /// </summary>
    public class Template
    {
        public byte[] FingerprintTemplate { get; set; }
        public Finger FingerprintNumber { get; set; }
        public bool TemplateNumber { get; set; }
        public Bio_status BioStatus { get; set; }
        public Bio_template_type TemplateType { get; set; }
    }
}
