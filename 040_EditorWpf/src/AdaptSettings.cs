using System;

namespace EditorWpf
{
    /// <summary>
    /// What a host (011's event window, 002's card print) tells a template in show mode: where
    /// person photos lie, which message parameter holds the person id, and how camera items get
    /// their hosted camera control.
    /// </summary>
    public class AdaptSettings
    {
        public delegate System.Windows.Forms.UserControl GetCamControlByCamIdDelegate(string camId, CamShowSettings settings);
        public delegate void RefreshAllCameras();

        /// <summary>Prefix of the formatted person parameters in the message.</summary>
        public string PERSON_PARAMS_PREFIX { get; set; }
        /// <summary>Photo folder, relative to the folder above the program's own.</summary>
        public string PHOTO_FOLDER { get; set; }
        /// <summary>Message parameter holding the person id (the photo's file name).</summary>
        public string PERSON_ID_PARAM { get; set; }
        /// <summary>Gives the control showing a camera; null: camera items keep their placeholder.</summary>
        public GetCamControlByCamIdDelegate GetCamControlByCamId { get; set; }
        /// <summary>Called after all items adapted to a message, to start the cameras they took.</summary>
        public RefreshAllCameras DoRefreshAllCameras { get; set; }
    }

    /// <summary>
    /// How a camera item wants its camera shown: live (compression, stream) or from the archive at
    /// a moment.
    /// </summary>
    public class CamShowSettings
    {
        public ShowTypes ShowType { get; private set; }
        public int Compression { get; private set; }
        public int Stream { get; private set; }
        public DateTime TimeStamp { get; private set; }

        public CamShowSettings(int compression, int stream)
        {
            ShowType = ShowTypes.Stream;
            Compression = compression;
            Stream = stream;
        }

        public CamShowSettings(DateTime archiveDateTime)
        {
            ShowType = ShowTypes.Archive;
            Compression = -1;
            TimeStamp = archiveDateTime;
        }
    }
}
