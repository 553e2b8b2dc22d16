using QuadeDor;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DocRecognition
{
    /// <summary>
    /// Promises to be a user interface for recognition and/or visualization process
    /// </summary>
    internal interface IRecognitionForm
    {
        DialogResult ShowDialog();
        /// <summary>
        /// Fields to write into the person card after the dialog closes.
        /// </summary>
        List<PersonField> GetResultFields();
        Image GetResultPhoto();
    }
}
