/*
 * Property bag of profile fields: name, avatar id, level, lives and money.
 */
namespace ValroNex.User
{
    public class UpdateProfileArguments
    {
        public string name { get; set; }
        public string avatar { get; set; }
        public int level { get; set; }
        public int lives { get; set; }
        public int money { get; set; }
    }
    
}
