namespace Mini_CalreRel
{
    /// <summary>
    /// A ban set from the nick list: the channel, who set it, the banned host and when (ticks).
    /// </summary>
    public class BanData
    {
        public string Canal { get; set; }
        public string Operador { get; set; }
        public string UserHost { get; set; }
        public long Timestamp { get; set; }
        public long EstablishedTime { get; set; }
    }
}
