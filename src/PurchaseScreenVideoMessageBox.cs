using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DalvaVo
{
    /// <summary>
    /// The trial's "Get More" screen: the video message box, where X also opens the
    /// marketplace to buy the full game.
    /// </summary>
    class PurchaseScreenVideoMessageBox : VideoMessageBox
    {
        public PurchaseScreenVideoMessageBox(string message, string filename, bool includeUsageText, bool loopingOn)
            : base(message, filename, includeUsageText, loopingOn)
        {
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsNewButtonPress(Buttons.X) || input.IsNewKeyPress(Keys.X))
                Guide.ShowMarketplace(WorldRules.controllingPlayer);

            base.HandleInput(input);
        }
    }
}
