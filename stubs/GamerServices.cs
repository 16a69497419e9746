// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox Guide, sign-in and
// marketplace), which MonoGame does not have. Only the members the game calls are here: nobody is
// signed in, nothing can be bought, the game stays in trial mode unless a test sets it, message
// boxes go to the console and the storage selector hands back a folder-backed StorageDevice.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public static class Guide
    {
        /// <summary>
        /// True until the game is bought, which cannot happen here; only tests set it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// No guide screen stays open: each one finishes inside its Begin call.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return Finish(new GuideResult(state, new StorageDevice()), callback);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        /// <summary>
        /// Writes the box to the console and answers with the focused button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            return Finish(new GuideResult(state, focusButton), callback);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Value;
        }

        /// <summary>
        /// There is no marketplace here, so nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("The marketplace is not available.");
        }

        private static IAsyncResult Finish(GuideResult result, AsyncCallback callback)
        {
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        private class GuideResult : IAsyncResult
        {
            public GuideResult(object state, object value)
            {
                AsyncState = state;
                Value = value;
            }

            public object Value { get; private set; }
            public object AsyncState { get; private set; }
            public System.Threading.WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class Gamer
    {
        /// <summary>
        /// Nobody signs in here, so indexing it throws as XNA's did for an empty slot.
        /// </summary>
        public static readonly Dictionary<PlayerIndex, SignedInGamer> SignedInGamers =
            new Dictionary<PlayerIndex, SignedInGamer>();
    }

    public class SignedInGamer : Gamer
    {
        public GamerPrivileges Privileges { get; private set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; private set; }
    }
}
