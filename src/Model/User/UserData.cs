namespace PCBIM.Model.User
{
    /// <summary>
    /// What the user window shows: the signed-in user, the add-in version and its update notes.
    /// </summary>
    public class UserData
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Version { get; set; }
        public string UpdataContent { get; set; }
    }
}
