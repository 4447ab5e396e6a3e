using System;
using System.Security;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Collections;

namespace PlayerIOClient
{
    /// <summary>
    /// This class makes it possible for you to upload files, such
    /// as images and SWF files, into your game, through the PlayerIO Services.
    /// </summary>
    public abstract class GameFS
    {
        /// <summary>
        /// Constructs a new GameFS object for this game.<br/>
        /// This should be constructed with Client.GameFS
        /// </summary>
        protected GameFS()
        {
        }

        /// <summary>
        /// Returns the URL to use to access a file on the GameFS service.<br/>
        /// The GameFS must be enabled if you wish to use this function.
        /// </summary>
        /// <example>
        /// To upload new assets:<br/>
        /// In your game's admin panel on playerIO.com click Setup tab, then select GameFS.<br/>
        /// Drag the asset files you want to use to the window. Make a note of the location you drag them to.<br/>
        /// When you publish your game, all the files within view in the GameFS window will be uploaded.<br/>
        /// <br/>
        /// To use the uploaded assets from a web page: (GameFS location in this example is the root directory)<br/>
        /// <code>
        /// object[] swfRefParams = new object[] { "flashvars", "myvar=1234" };<br/>
        /// swfobject.embedSWF(gameFS.GetUrl("/game.swf"), "myContent", "800", "600", "9.0.124", false, null, null, swfRefParams, null);
        /// </code>
        /// To use the uploaded assets from a Unity web application:<br/>
        /// <code>
        /// IEnumerator Start() {<br/>
        ///      WWW request = new WWW(client.GameFS.GetUrl("Images/Background.png"));<br/>
        ///      yield return request;<br/>
        ///      request.LoadImageIntoTexture(background);<br/>
        /// }
        /// </code>
        /// To use the uploaded assets from a Silverlight web application:<br/>
        /// <code>
        /// Image background = new Image() { Source = new BitmapImage(new Uri(GameFS.GetUrl("Images/Background.png"))) };<br/>
        /// LayoutRoot.Children.Add(background);
        /// </code>
        /// </example>
        /// <param name="path">The path of the file on GameFS, starting with a '/'</param>
        public abstract string GetUrl(string path, bool secure);
        /// <summary>
        /// Convenience overload that always requests a plain (non-secure) URL.
        /// </summary>
        public string GetUrl(string path)
        {
            return GetUrl(path, false);
        }
    }
}
