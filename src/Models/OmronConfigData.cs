namespace Models
{
    /// <summary>
    /// Settings for one Omron PLC reached over FINS/UDP.
    /// </summary>
    public class OmronConfigData
    {
        public string IpAddress { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Milliseconds to wait for the PLC's answer.
        /// </summary>
        public int ReceiveTimeout { get; set; }
        /// <summary>
        /// FINS source node address of this computer.
        /// </summary>
        public byte SA1 { get; set; }
    }
}
