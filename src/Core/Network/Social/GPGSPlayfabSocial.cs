namespace Core.Network.Social
{
    /// <summary>
    /// Who is signed in: SocialId is the Google Play Games account (empty when none is linked),
    /// PlayerID the PlayFab player.
    /// </summary>
    public class GPGSPlayfabSocial : SingletonMonoBehaviour<GPGSPlayfabSocial>
    {
        public string SocialId { get; set; }

        public string PlayerID { get; set; }
    }
}
