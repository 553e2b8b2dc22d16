namespace SolveTra.Faces
{
	/// <summary>Actions of the face-capture extension session (PEXT_* messages to and from the controller).</summary>
	internal static class Actor
	{
		internal const string PEXT_FACES_CAPTURE = "PEXT_FACES_CAPTURE";
		internal const string PEXT_FACES_CAPTURE_PROCESS = "PEXT_FACES_CAPTURE_PROCESS";
		internal const string PEXT_FACES_CAPTURE_SUCCESS = "PEXT_FACES_CAPTURE_SUCCESS";
		internal const string PEXT_FACES_CAPTURE_FAIL = "PEXT_FACES_CAPTURE_FAIL";
	}

	/// <summary>Parameter names of those messages.</summary>
	internal static class Params
	{
		internal const string operation_session_guid = "operation_session_guid";
		internal const string threshold = "threshold";
		internal const string image = "image";
		internal const string image_len = "image_len";
		internal const string is_template_ex = "is_template_ex";
		internal const string count = "count";
		internal const string template = "template";
		internal const string is_ir = "is_ir";
		internal const string text = "text";
		internal const string error = "error";
	}
}
