/*
 * Streams a download straight into a file while counting bytes against the announced
 * Content-Length; the count drives progress and the completeness check. When the content ends, or
 * DisposeFile is called on cancellation, the file is closed and deleted if fewer bytes arrived
 * than were announced.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Discord
{
    class CustomAssetBundleDownloadHandler : DownloadHandlerScript
    {
        private string fileSavePath;
        private Stream fileStream;

        private int contentLength;
        private int contentLoaded = 0;

        /// <summary>
        /// Received data is delivered through this preallocated 4096-byte buffer.
        /// </summary>
        public CustomAssetBundleDownloadHandler(string targetFilePath) : base(new byte[4096])
        {
            fileSavePath = targetFilePath;
        }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            // The file is created on the first chunk, so an empty response never creates it.
            if (fileStream == null)
            {
                fileStream = File.Create(fileSavePath);
            }
            fileStream.Write(data, 0, dataLength);
            contentLoaded += dataLength;
            return true;
        }

        protected override void ReceiveContentLength(int contentLength)
        {
            base.ReceiveContentLength(contentLength);
            this.contentLength = contentLength;
        }

        protected override void CompleteContent()
        {
            if (fileStream != null)
                fileStream.Close();
            if (contentLoaded < contentLength)
            {
                Log.Warning("Sonething wrong, loaded {0} of {1} bytes. Clearing downloaded data", contentLoaded, contentLength);
                File.Delete(fileSavePath);
            }
        }

        public void DisposeFile()
        {
            CompleteContent();
        }

        protected override float GetProgress()
        {
            // Without a known length, progress stays 0; 1024 of 4096 bytes gives 0.25.
            if (this.contentLength <= 0)
                return 0f;
            return (float)this.contentLoaded / (float)this.contentLength;
        }

        public bool IsEverythingLoaded()
        {
            // If no length was announced, contentLength stays 0, so any received data makes this
            // false.
            return contentLoaded == contentLength;
        }

        public AssetBundle GetAssetBundle()
        {
            return AssetBundle.LoadFromFile(fileSavePath);
        }
    }
}
