/*
 * Menu button that, when activated, opens the marketplace for the current player if that profile
 * may purchase content, and otherwise shows an alert explaining why not. Both alerts open
 * asynchronously and are finished by alertDone, which discards the chosen button.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DordeRa
{
    class BuyFullButton : TextureButton
    {
        #region Initialization

        /// <summary>
        /// Constructs a new instance of the BuyFullButton class
        /// </summary>
        /// <param name="position">The center of this button</param>
        public BuyFullButton(Vector2 position)
            : base("BuyFullGame", position)
        {
        }

        #endregion

        public override void Activate()
        {
               try
                {
                    // Privileges come from the profile signed in on the game's current player
                    // index, so they are checked fresh on every activation.
                    if (Gamer.SignedInGamers[DordeRaGame.Player].Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(DordeRaGame.Player);
                    }
                    else
                    {
                        // Only an "Ok" button is offered, as the default; the call returns at once
                        // and alertDone ends the box later.
                        Guide.BeginShowMessageBox(DordeRaGame.Player,
                          "User Cannot Purchase Content.",
                          "You must be signed into a profile that has a membership to Xbox Live to purchase content.",
                          new[] { "Ok" }, 0, MessageBoxIcon.Alert,
                          alertDone, null);
                    }
                }
                catch (Exception)
                {
                    // Any exception from the privilege check or from opening the marketplace ends
                    // up here and is reported as not being signed in.
                    Guide.BeginShowMessageBox(DordeRaGame.Player,
                      "Not Signed in.",
                      "You must be signed into a profile that has a membership to Xbox Live to purchase content.",
                      new[] { "Ok" }, 0, MessageBoxIcon.Alert,
                      alertDone, null);
                }
        }

        private void alertDone(IAsyncResult result)
        {
            //simply end the alert
       	    Guide.EndShowMessageBox(result);
        }
    }
}
