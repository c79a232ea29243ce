namespace ValroNex.Cheater
{
    /// <summary>
    /// The module the cheater holds on the start screen, before Core exists: it has no cheats of its own.
    /// </summary>
    public class StartCheaterModule : CheaterModule
    {
        public StartCheaterModule()
        {
            Cheats = new Cheat[0];
        }

        public override string Name => "Start";
    }
}
