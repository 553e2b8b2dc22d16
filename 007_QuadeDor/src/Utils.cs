/*
 * Static helpers for biometric identification and photos. Face work uses a lazily created face
 * engine and matcher held in static fields. GetTemplateFromPhoto turns a user's stored photo into
 * one face template, and AddUserTemplatesToCollection loads face templates into a shared identify
 * collection. IdentifyByFace matches a probe against that collection and disposes the engine and
 * matcher before every return. Palm matching is separate: TryIdentifyNewPalms builds a fresh
 * collection from cached templates on each call and disposes its own matcher, while the photo
 * helpers resize and JPEG-compress images.
 */
using TorlaRel.DeviceSDK;
using TorlaRel.UniPass2Params;
using ExtensionLib;
using static ExtensionLib.PVSWrapper;
using Torlarel.FaceMathSDK;
using DRAREREX.AppSetting;
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace QuadeDor
{
	static class Utils
	{
		private static Torlarel.FaceMathSDK.Engine _detector;
		private static Torlarel.FaceMathSDK.Matcher _matcher;

		/// <summary>
		/// True when each named parameter compares equal with ==; with no names given, the result
		/// is true.
		/// </summary>
		internal static bool IsAllParamEqual( Msg msg1, Msg msg2, params string[] paramNames )
		{
			return paramNames.All( p => msg1.GetParam( p ) == msg2.GetParam( p ) );
		}

		private static Dictionary<User, Dictionary<Algo, DSDK_USER_TEMPLATE>> _faceTemlatesByPhoto = new Dictionary<User, Dictionary<Algo, DSDK_USER_TEMPLATE>>();

		/// <summary>
		/// Checks only the detector; the matcher is not examined.
		/// </summary>
		internal static bool FaceSdkIsInited()
		{
			if ( _detector == null || !_detector.IsInited )
				return false;
			return true;
		}

		/// <summary>
		/// Creates both SDK objects from data_path. A detector that fails to initialise is only
		/// logged, and the matcher is still created; callers invoke this lazily before use.
		/// </summary>
		internal static void InitFaceMathSDK()
		{
			_detector = new Torlarel.FaceMathSDK.Engine( data_path );
			Trace.WriteLine( "bsveins FaceSDK: DATA_PATH: " + data_path );
			if ( !_detector.IsInited )
				Trace.WriteLine( "bsveins FaceSDK: face math SDK is not inited" );
			_matcher = new Torlarel.FaceMathSDK.Matcher( data_path );
		}

		/// <summary>
		/// Disposes whichever objects exist; the fields keep their references afterwards.
		/// </summary>
		internal static void UninitFaceMathSDK()
		{
			_detector?.Dispose();
			_matcher?.Dispose();
		}

		/// <summary>
		/// Builds one face template from the user's stored photo. It returns false on a non-numeric
		/// id, no photo, detection or estimate failure, no face or more than one face, or a check that fails.
		/// </summary>
		internal static bool GetTemplateFromPhoto( User user, Torlarel.FaceMathSDK.Algo algoType, out DSDK_USER_TEMPLATE result )
		{
			// Preset so that every false return hands back an empty template; only the success
			// path fills data, finger_id and format.
			result = new DSDK_USER_TEMPLATE();
			if ( _detector == null || !_detector.IsInited )
				InitFaceMathSDK();
			// Timing runs from here until a template has been extracted, and the result is only
			// logged.
			Stopwatch watch = new Stopwatch();
			watch.Start();
			int id;
			// The parsed number is not used afterwards; this step only rejects ids that are not
			// whole numbers.
			if ( !Int32.TryParse( user.Id, out id ) )
			{
				Trace.WriteLine( "bsveins FaceSDK: parsing user id failed, user id " + user.Id );
				return false;
			}
			string photoPath = GetUsersPhotoPath( user );
			if ( String.IsNullOrEmpty( photoPath ) )
			{
				Trace.WriteLine( "bsveins FaceSDK: photoPath is empty, user id " + user.Id );
				return false;
			}
			List<Torlarel.FaceMathSDK.Detection> faces = new List<Torlarel.FaceMathSDK.Detection>();
			// Both the bitmap and the SDK image are disposed when the block ends, including on the
			// early returns.
			using ( Bitmap bitmap = new Bitmap( photoPath ) )
			using ( var image = new Torlarel.FaceMathSDK.RGBImage( bitmap ) )
			{
				bool bRet = _detector.DetectFace( image, ref faces );
				if ( !bRet )
				{
					Trace.WriteLine( $"bsveins FaceSDK: Error on face detection: {_detector.LastError},  user id: {user.Id}" );
					return false;
				}
				// Exactly one face is required, so the loop below runs once and faces[0] is that
				// same detection.
				if ( faces.Count > 1 )
				{
					Trace.WriteLine( "bsveins FaceSDK: Too many faces detected while register mode, user id: " + user.Id );
					return false;
				}
				if ( faces.Count == 0 )
				{
					Trace.WriteLine( "bsveins FaceSDK: No face detected while register mode, user id: " + user.Id );
					return false;
				}
				foreach ( Torlarel.FaceMathSDK.Detection detection in faces )
				{
					// The record is added to _detectionParams before DoEstimate writes into its
					// fields, so the list ends up holding the filled estimates.
					DetectionParameter detectionParam = new DetectionParameter();
					detectionParam.rect = detection.rect;
					_detectionParams.Add( detectionParam );
					if ( !DoEstimate( detection, image, ref detectionParam ) )
					{
						Trace.WriteLine( "bsveins FaceSDK: DoEstimate failed. User id: " + user.Id );
						return false;
					}
					// Diagonal of the face box, truncated. A 120×100 box gives √24400 ≈ 156.2 →
					// 156, which passes the 150 minimum; 100×100 gives 141 and is rejected.
					int faceDiag = (int)Math.Truncate( Math.Sqrt( faces[0].rect.height * faces[0].rect.height + faces[0].rect.width * faces[0].rect.width ) );
					if ( faceDiag < min_face_diag )
					{
						Trace.WriteLine( $"bsveins FaceSDK: Face size too small: {faceDiag}. Keep closer. User id: {user.Id}" );
						return false;
					}
					if ( detectionParam.maskResult.present )
					{
						Trace.WriteLine( $"bsveins FaceSDK: Mask is detected! Take off the mask while register! User id: {user.Id}" );
						return false;
					}
					// Each angle is checked by absolute value against 30, so a yaw of -31 fails
					// just as +31 does.
					if ( Math.Abs( detectionParam.headPose.pitch ) > max_pitch || Math.Abs( detectionParam.headPose.yaw ) > max_yaw || Math.Abs( detectionParam.headPose.roll ) > max_roll )
					{
						Trace.WriteLine( $"bsveins FaceSDK: Head position is incorrect! Look directly into the camera! User id: {user.Id}" );
						return false;
					}
					// Lower blurriness scores fail: 0.69 is rejected, while 0.7 and above pass.
					if ( detectionParam.quality.blurriness < min_blur )
					{
						Trace.WriteLine( $"bsveins FaceSDK: Don't move! Look directly into the camera! User id: {user.Id}" );
						return false;
					}
					// The extractor algorithm is set on the shared detector just before extraction
					// and stays set for later calls.
					_detector.SetExtractorAlgo( (int)algoType );
					byte[] templateData;
					bRet = _detector.ExtractTemplate( image, detection, out templateData );
					if ( !bRet )
					{
						Trace.WriteLine( $"bsveins FaceSDK: Error on extract template: {_detector.LastError}. User id: {user.Id}" );
						return false;
					}
					result.data = templateData;
					// finger_id 200 with format 13 marks this extracted face template.
					// PresentPhotoAsTemplate uses the same finger_id with format 5000 for JPEG
					// photo bytes.
					result.finger_id = 200;
					result.format = 13;
					watch.Stop();
					long passedTime = watch.ElapsedMilliseconds;
					Trace.WriteLine( $"User id: {user.Id}, template creation time = {passedTime} ms  " );
				}
			}
			return true;
		}
		/// <summary>
		/// Registration limits checked in GetTemplateFromPhoto: head angles, face-box diagonal and
		/// minimum blurriness score.
		/// </summary>
		private const int max_roll = 30;
		private const int max_pitch = 30;
		private const int max_yaw = 30;
		private const int min_face_diag = 150;
		private const float min_blur = 0.7f;

		/// <summary>
		/// Runs head pose, quality and mask estimation in that order, writing into param's fields.
		/// It stops at the first failure after logging the detector's LastError.
		/// </summary>
		private static bool DoEstimate( Torlarel.FaceMathSDK.Detection detection, RGBImage image, ref DetectionParameter param )
		{
			bool bRet = _detector.EstimateHeadPose( image, detection, ref param.headPose );
			if ( !bRet )
			{
				Trace.WriteLine( $"bsveins FaceSDK: Error on estimation head position: {_detector.LastError}" );
				return false;
			}
			bRet = _detector.EstimateQuality( image, detection, ref param.quality );
			if ( !bRet )
			{
				Trace.WriteLine( $"bsveins FaceSDK: Error on estimation quality: {_detector.LastError}" );
				return false;
			}
			bRet = _detector.EstimateMaskResult( image, detection, ref param.maskResult );
			if ( !bRet )
			{
				Trace.WriteLine( $"bsveins FaceSDK: Error on estimation mask: {_detector.LastError}" );
				return false;
			}
			return true;
		}

		/// <summary>
		/// Decodes the Base64 text first; Convert.FromBase64String throws FormatException on
		/// malformed input.
		/// </summary>
		internal static int IdentifyByFace( string template )
		{
			return IdentifyByFace( Convert.FromBase64String( template ) );
		}

		/// <summary>
		/// Returns the matched user id or a negative IdentifyResult code: NoUsers when there are no
		/// candidates, SeveralUsers when more than one distinct user appears, and IdentifyError
		/// when Identify fails. The candidate limit is the collection's size. Every return path
		/// disposes the face SDK objects first.
		/// </summary>
		internal static int IdentifyByFace( byte[] template )
		{
			if ( _matcher == null || !_matcher.IsInited )
				InitFaceMathSDK();
			List<Torlarel.FaceMathSDK.Matcher.IdentifyCandidate> candidates = new List<Torlarel.FaceMathSDK.Matcher.IdentifyCandidate>();
			if ( _matcher.Identify( template, _identifyCollection, ref candidates, _identifyCollection.Count ) )
			{
				if ( candidates.Count() > 0 )
				{
					int id = candidates[0].user_id;
					// Keeps the smallest distance; on ties the earliest candidate wins, because
					// only a strictly smaller distance replaces it.
					int min_dist = Int32.MaxValue;
					int min_idx = 0;
					for ( int i = 0; i < candidates.Count; i++ )
						if ( min_dist > candidates[i].distance )
						{
							min_dist = candidates[i].distance;
							id = candidates[i].user_id;
							min_idx = i;
						}
					Console.WriteLine( "bsveins FaceSDK: best candidate: index = {0}, dist = {1}", candidates[min_idx].index, candidates[min_idx].distance );
					if ( min_dist == 0 )
						Trace.WriteLine( "bsveins FaceSDK: Template has been full matched" );
					// Example: candidates (user 5, dist 20), (user 5, dist 30), (user 9, dist 45)
					// give id 5 and users_found [5, 9], so SeveralUsers is returned.
					List<Int32> users_found = new List<Int32>();
					users_found.Add( id );
					for ( int i = 1; i < candidates.Count(); i++ )
					{
						int candidateId = candidates[i].user_id;
						if ( candidateId != id )
						{
							if ( !users_found.Contains( candidateId ) )
								users_found.Add( candidateId );
							Trace.WriteLine( $"bsveins FaceSDK: FAR detected, index = {candidates[i].index}, dist = {candidates[i].distance}" );
						}
					}
					if ( users_found.Count == 1 )
					{
						Trace.WriteLine( $"bsveins FaceSDK: user id = {id}, distance = {candidates[0].distance}" );
						UninitFaceMathSDK();
						return users_found[0];
					}
					else
					{
						Trace.WriteLine( $"bsveins FaceSDK: Identify failed FAR: {string.Join( ", ", users_found )}" );
						UninitFaceMathSDK();
						return (int)IdentifyResult.SeveralUsers;
					}
				}
				else
				{
					UninitFaceMathSDK();
					return (int)IdentifyResult.NoUsers;
				}
			}
			UninitFaceMathSDK();
			return (int)IdentifyResult.IdentifyError;
		}

		/// <summary>
		/// Shared face collection that IdentifyByFace searches; only AddUserTemplatesToCollection
		/// fills it.
		/// </summary>
		private static Torlarel.FaceMathSDK.IdentifyCollection _identifyCollection = new Torlarel.FaceMathSDK.IdentifyCollection();

		/// <summary>
		/// Reads the space-separated Base64 templates under the torlarel_face extended parameter
		/// and adds each under the user's numeric id. A non-numeric id adds nothing.
		/// </summary>
		internal static void AddUserTemplatesToCollection( User user )
		{
			int id;
			if ( !Int32.TryParse( user.Id, out id ) )
			{
				Trace.WriteLine( "bsveins utils: uncorrect user id: " + user.Id );
				return;
			}
			string[] templates = user.ExtendedParams["torlarel_face"].Split( new char[] {' '}, StringSplitOptions.RemoveEmptyEntries );
			foreach ( string t in templates )
				_identifyCollection.Add( id, Convert.FromBase64String( t ) );
		}

		private static string _bmpPersonDir;

		/// <summary>
		/// Resolves the directory from the registry's InstallPath once and caches it; user id 42
		/// maps to Bmp\Person\42.bmp under that path. Returns null when the file does not exist.
		/// </summary>
		internal static string GetUsersPhotoPath( User user )
		{
			if ( String.IsNullOrEmpty( _bmpPersonDir ) )
				_bmpPersonDir = Path.Combine( DRAREREXRegInfo.GetValue( "InstallPath", IntellectRoot.Root ), "Bmp", "Person" );

			string photoPath = Path.Combine( _bmpPersonDir, user.Id + ".bmp" );
			if ( !File.Exists( photoPath ) )
			{
				Trace.WriteLine( "bsveins utils: Photo of user (id: " + user.Id + ") not found (" + photoPath + ")" );
				return null;
			}
			return photoPath;
		}

		/// <summary>
		/// Face SDK data folder TorlarelLibs\FaceSdkData, beside this assembly.
		/// </summary>
		private static string data_path = Path.Combine( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ), "TorlarelLibs", "FaceSdkData" );
		private static List<DetectionParameter> _detectionParams = new List<DetectionParameter>();

		/// <summary>
		/// Negative codes that IdentifyByFace returns in place of a user id.
		/// </summary>
		private enum IdentifyResult
		{
			NoUsers = -1,
			SeveralUsers = -2,
			IdentifyError = -3
		}

		/// <summary>
		/// Per-face record: GetTemplateFromPhoto sets rect, and DoEstimate fills quality, head pose
		/// and mask result.
		/// </summary>
		class DetectionParameter
		{
			internal Torlarel.FaceMathSDK.Rect rect;
			internal Torlarel.FaceMathSDK.Quality quality;
			internal Torlarel.FaceMathSDK.HeadPose headPose;
			internal Torlarel.FaceMathSDK.MaskResult maskResult;
			internal bool hasTemplate;
			internal bool hasMatched;
			internal bool hasFarDetected;
			internal bool hasFullMatch;
			internal string userName;
		}

		/// <summary>
		/// Requires a 532-byte palm template. Returns false on bad input, matcher init failure, an
		/// empty collection or a failed Identify call, and true otherwise, with existedUser null
		/// when nothing matched. When several distinct users match, existedUser is still the first
		/// candidate's user and the clash is logged.
		/// </summary>
		internal static bool TryIdentifyNewPalms( byte[] templateData, out User existedUser )
		{
			if ( templateData == null || templateData.Length != 532 )
			{
				existedUser = null;
				Trace.WriteLine( "bsveins identify: invalid argument 'templateData' (null or != 532 bytes)" );
				return false;
			}
			existedUser = null;

			// The palm matcher is built while the current directory is switched to PVSCRLibs
			// beside the assembly, then switched back at once; the current directory is shared by
			// the whole process.
			string oldDir = Environment.CurrentDirectory;
			Environment.CurrentDirectory = Path.Combine( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ), "PVSCRLibs" );
			Trace.WriteLine( "bsveins identify: Current directory: " + Environment.CurrentDirectory );
			var matcher = new TorlaRel.PalmVein6.Matcher();
			Environment.CurrentDirectory = oldDir;
			if ( !matcher.IsInited )
			{
				Trace.WriteLine( $"bsveins identify: Init AirPalmSdk error ({matcher.LastError})!" );
				matcher.Dispose();
				return false;
			}

			// A fresh collection is built from the template cache on every call.
			TorlaRel.PalmVein6.IdentifyCollection identCollection = GetIdentifyCollection();
			if ( identCollection == null || identCollection.Count == 0 )
			{
				matcher.Dispose();
				return false;
			}

			List<TorlaRel.PalmVein6.Matcher.IdentifyCandidate> candidates = new List<TorlaRel.PalmVein6.Matcher.IdentifyCandidate>();
			// At most 10 candidates are requested.
			if ( matcher.Identify( templateData, identCollection, ref candidates, 10 ) )
			{
				if ( candidates.Count > 0 )
				{
					int id = candidates[0].user_id;
					Trace.WriteLine( $"bsveins tryIdentify: best candidate: index = {candidates[0].index}, dist = {candidates[0].distance}" );

					List<User> users_found = new List<User>();
					List<User> users_distances = new List<User>();
					// Looks up users by the candidate id as a string in SprParser's user map;
					// users_distances receives the same users as users_found.
					users_found.Add( SprParser.Get().IntellectUsers[id.ToString()] );
					users_distances.Add( SprParser.Get().IntellectUsers[id.ToString()] );
					for ( int i = 1; i < candidates.Count; i++ )
					{
						int candidateId = candidates[i].user_id;
						if ( candidateId != id )
						{
							if ( !users_found.Contains( SprParser.Get().IntellectUsers[candidateId.ToString()] ) )
							{
								users_found.Add( SprParser.Get().IntellectUsers[candidateId.ToString()] );
								users_distances.Add( SprParser.Get().IntellectUsers[candidateId.ToString()] );
							}
							Trace.WriteLine( $"bsveins tryIdentify: FAR detected, index = {candidates[i].index}, dist = {candidates[i].distance}" );
						}
					}

					if ( users_found.Count == 1 )
						existedUser = users_found[0];
					else
					{
						existedUser = users_found[0];
						Trace.WriteLine( "bsveins tryIdentify: Identify failed FAR: " + string.Join( ", ", users_distances ) );
					}
				}
				else
				{
					Trace.WriteLine( "bsveins tryIdentify: Identify failed" );
				}
			}
			else
			{
				matcher.Dispose();
				return false;
			}
			// The matcher is disposed on every return path after its construction.
			matcher.Dispose();
			return true;
		}

		/// <summary>
		/// Copies each cached palm template whose size is exactly 532 bytes from its unmanaged
		/// pointer into a new array, keyed by the user's id converted to int. Templates of other
		/// sizes are skipped, and Convert.ToInt32 throws on a non-numeric id.
		/// </summary>
		internal static TorlaRel.PalmVein6.IdentifyCollection GetIdentifyCollection()
		{
			var identifyCollection = new TorlaRel.PalmVein6.IdentifyCollection();
			var temlatesByUser = TemplatesCacheHelper.Get().GetUsersBiometrics();
			foreach ( var pair in temlatesByUser )
				foreach ( TemplateDataPrivate palm_data in pair.Value )
				{
					byte[] templateBytes = new byte[532];
					if ( palm_data.size == 532 )
					{
						Marshal.Copy( palm_data.data, templateBytes, 0, templateBytes.Length );
						identifyCollection.Add( Convert.ToInt32( pair.Key.Id ), templateBytes );
					}
				}
			return identifyCollection;
		}

		/// <summary>
		/// Reads the photo file, JPEG-encodes it at quality 70 and wraps the bytes as a template
		/// with finger_id 200 and format 5000.
		/// </summary>
		internal static DSDK_USER_TEMPLATE PresentPhotoAsTemplate( string photoPath )
		{
			DSDK_USER_TEMPLATE template = new DSDK_USER_TEMPLATE();
			byte[] templateData;
			using ( FileStream fs = new FileStream( photoPath, FileMode.Open ) )
			{
				templateData = CompressPhoto( new Bitmap( fs ) );
			}
			template.data = templateData ?? throw new ArgumentNullException( "Template data is null" );
			template.finger_id = 200;
			template.format = 5000;
			return template;
		}

		/// <summary>
		/// Draws the image centred on a white targetWidth×targetHeight canvas in 16-bit RGB555.
		/// Larger images shrink by the larger ratio, keeping aspect: 800×600 into 400×400 gives
		/// ratio 2, size 400×300 and offset (0, 50). Smaller images are not enlarged, so 200×100
		/// lands at (100, 150).
		/// </summary>
		internal static Bitmap ResizePhoto( Bitmap image, int targetWidth, int targetHeight )
		{
			if ( image == null )
				throw new ArgumentNullException( "Image is null" );
			int width = image.Width;
			int height = image.Height;
			Bitmap bitmap = new Bitmap( targetWidth, targetHeight, System.Drawing.Imaging.PixelFormat.Format16bppRgb555 );
			if ( image.Width > targetWidth || image.Height > targetHeight )
			{
				double ratio = Math.Max( (double)image.Width / targetWidth, (double)image.Height / targetHeight );
				width = Convert.ToInt32( image.Width / ratio );
				height = Convert.ToInt32( image.Height / ratio );
			}
			using ( Graphics graphics = Graphics.FromImage( bitmap ) )
			{
				using ( Brush brush = new SolidBrush( Color.White ) )
					graphics.FillRectangle( brush, 0, 0, bitmap.Width, bitmap.Height );
				int offsetX = ( bitmap.Width - width ) / 2;
				int offsetY = ( bitmap.Height - height ) / 2;
				graphics.DrawImage( image, new Rectangle( offsetX, offsetY, width, height ) );
			}
			return bitmap;
		}

		internal static byte[] CompressPhoto( Bitmap image )
		{
			// Looks up the JPEG codec by format GUID among the image decoders and saves with a
			// single quality setting of 70.
			System.Drawing.Imaging.ImageCodecInfo codecInfo = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders().FirstOrDefault( c => c.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid );
			System.Drawing.Imaging.EncoderParameters encoderParameters = getEncoderParameters( 70 );
			using ( MemoryStream stream = new MemoryStream() )
			{
				image.Save( stream, codecInfo, encoderParameters );
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Builds a one-entry parameter set that holds only the JPEG quality level.
		/// </summary>
		private static System.Drawing.Imaging.EncoderParameters getEncoderParameters( int quality )
		{
			System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters( 1 );
			System.Drawing.Imaging.EncoderParameter parameter = new System.Drawing.Imaging.EncoderParameter( System.Drawing.Imaging.Encoder.Quality, quality );
			encoderParameters.Param[0] = parameter;
			return encoderParameters;
		}
	}
}
