/*
 * Keeps a node's template, stored as Base64-encoded UTF-8 in the "template" parameter, and hands
 * the decoded text to ObvetixEditor to pull out audio for the occurred and expired cases, check
 * for buttons and list cameras. The audio is extracted in the constructor and again only when a
 * parameter change alters the template text, after which the Root parent is notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using EditorWpf;


namespace QuadeDor
{
	internal class Template : ManagerTreeBase
	{
		internal Template(Msg message) : 
			base(message)
		{
			ObvetixEditor.ExtractTemplateExpiredAudioData( 
						Encoding.UTF8.GetString(Convert.FromBase64String(base.DrarerexParams.GetParam("template"))),
						out _occuredAudioBytes,
						out _occuredFileName,
						out _expiredAudioBytes,
						out _expiredFileName);
		}
		internal bool AreButtonsExists()
		{
			return ObvetixEditor.AreButtonsExists( 
						Encoding.UTF8.GetString(Convert.FromBase64String(base.DrarerexParams.GetParam("template"))));

		}
		/// <summary>
		/// False returns the occurred audio and true the expired audio; GetAudioFileName makes the
		/// same choice.
		/// </summary>
		internal byte[] GetAudioBytes( bool isExpiredFlag)
		{
			if (!isExpiredFlag)
				return _occuredAudioBytes;
			else             
				return _expiredAudioBytes;
		}
		internal string GetAudioFileName(bool isExpiredFlag)
		{
			if (!isExpiredFlag)
				return _occuredFileName;
			else
				return _expiredFileName;
		}
		protected override void onSetParams(Msg oldParams)
		{
			base.onSetParams(oldParams);
			if (oldParams.GetParam("template") != base.DrarerexParams.GetParam("template"))
			{
				ObvetixEditor.ExtractTemplateExpiredAudioData( 
											Encoding.UTF8.GetString(Convert.FromBase64String(base.DrarerexParams.GetParam("template"))),
											out _occuredAudioBytes,
											out _occuredFileName,
											out _expiredAudioBytes,
											out _expiredFileName );

				base.GetParent<Root>().OnTemplateChanged(this);
			}
		}
		internal List<Tuple<string, string>> GetTemplateHostToCamInfo()
		{
			IReadOnlyDictionary<string, string> camToHostSync = base.GetParent<Root>().CamsSync;
			// Only template cameras that are keys of CamsSync survive the Intersect, which also
			// drops duplicates; each becomes a (value, camera) pair, e.g. cameras A and B with
			// CamsSync {A: h1} give [(h1, A)].
			return ( from tc in ObvetixEditor.GetTemplateCameras(Encoding.UTF8.GetString(Convert.FromBase64String(base.DrarerexParams.GetParam("template"))))
					.Intersect(camToHostSync.Keys).ToList<string>()
				select Tuple.Create<string, string>(camToHostSync.First( cth => cth.Key == tc).Value, tc) ).ToList<Tuple<string, string>>();
		}
		
		private byte[]	_occuredAudioBytes;
		private	string	_occuredFileName;
		private byte[]  _expiredAudioBytes;
		private	string	_expiredFileName;
	}
}
