using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace EditorWpf
{
    /// <summary>
    /// Dialog choosing the sounds a template plays when its event occurs and when it expires.
    /// Each sound is kept as its file name and bytes; ObvetixEditor reads both back after ShowDialog.
    /// </summary>
    internal class AudioSettings : Window
    {
        /// <summary>One sound: the file name it was chosen from and its bytes (empty: none).</summary>
        internal class AudioInstance
        {
            internal string FileName { get; set; }
            internal byte[] AudioBytes { get; set; }

            internal AudioInstance(string fileName, byte[] audioBytes)
            {
                FileName = fileName ?? string.Empty;
                AudioBytes = audioBytes ?? new byte[0];
            }
        }

        internal AudioInstance OccuredAudioInstance { get; private set; }
        internal AudioInstance ExpiredAudioInstance { get; private set; }

        internal AudioSettings(string occuredFileName, byte[] occuredBytes, string expiredFileName, byte[] expiredBytes)
        {
            OccuredAudioInstance = new AudioInstance(occuredFileName, occuredBytes);
            ExpiredAudioInstance = new AudioInstance(expiredFileName, expiredBytes);
            Title = Properties.Resources.MAIN_MENU_AUDIO_SETTINGS;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(makeGroup(Properties.Resources.AUDIO_WINDOW_GROUP_OCCURED, OccuredAudioInstance));
            panel.Children.Add(makeGroup(Properties.Resources.AUDIO_WINDOW_GROUP_EXPIRED, ExpiredAudioInstance));
            Content = panel;
        }

        private GroupBox makeGroup(string header, AudioInstance instance)
        {
            var fileText = new TextBlock { MinWidth = 200, VerticalAlignment = VerticalAlignment.Center };
            Action show = () => fileText.Text = string.IsNullOrWhiteSpace(instance.FileName)
                ? Properties.Resources.AUDIO_WINDOW_FILE_NOT_SET : instance.FileName;
            show();
            var setButton = new Button { Content = Properties.Resources.AUDIO_WINDOW_SET_FILE, Margin = new Thickness(4, 0, 0, 0) };
            setButton.Click += (s, e) =>
            {
                var open = new OpenFileDialog { Filter = "Audio files|*.wav;*.mp3;*.wma" };
                if (open.ShowDialog(this) != true)
                {
                    return;
                }
                var bytes = File.ReadAllBytes(open.FileName);
                if (bytes.Length > App.MAX_AUDIO_WEIGHT)
                {
                    MessageBox.Show(Properties.Resources.AUDIO_SIZE_ERROR_TEXT, Properties.Resources.SOURCE_SIZE_ERROR_CAPTION,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                instance.FileName = Path.GetFileName(open.FileName);
                instance.AudioBytes = bytes;
                show();
            };
            var clearButton = new Button { Content = "X", Margin = new Thickness(4, 0, 0, 0) };
            clearButton.Click += (s, e) =>
            {
                instance.FileName = string.Empty;
                instance.AudioBytes = new byte[0];
                show();
            };
            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
            row.Children.Add(fileText);
            row.Children.Add(setButton);
            row.Children.Add(clearButton);
            return new GroupBox { Header = header, Content = row, Margin = new Thickness(0, 0, 0, 8) };
        }
    }
}
