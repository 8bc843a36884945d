namespace Mini_CalreRel
{
    /// <summary>
    /// What reJoin keeps of each channel: whether it was left on purpose before the rejoin.
    /// </summary>
    public class ChannelStatus
    {
        public bool HasLeft { get; set; }
    }
}
