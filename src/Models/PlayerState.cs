namespace RadioPlayer.Models
{
    /// <summary>
    ///     Player state tracked with the service
    /// </summary>
    public enum PlayerState
    {
        Play,
        Stop
    }
}
