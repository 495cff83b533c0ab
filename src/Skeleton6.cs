// Compile-only skeleton of the option and purchase screens (issue 6); replaced by the real classes.
namespace DalvaVo
{
    public class OptionsMenuScreen : GameScreen { }
    class PurchaseScreenVideoMessageBox : VideoMessageBox
    {
        public PurchaseScreenVideoMessageBox(string message, string filename, bool includeUsageText, bool loopingOn)
            : base(message, filename, includeUsageText, loopingOn) { }
    }
}
