using DRAREREX.Misc;
using QuadeDor.intrepid3_run.Properties;
using JaldeRen;

namespace QuadeDor
{
	internal abstract class IntrepidParams
	{
		internal const string INITIAL_STATE		= "initial_state";
		internal const string ADDRESS			= "_address";
		internal const string ADDRESS_TYPE		= "_device_type";
		internal const string DEVICE_ID			= "_device_id";
		internal const string PHYSICAL_ADDRESS	= "_physical_address";
		internal const string DEVICE_NAME		= "_device_name";
		internal const string STATUS			= "_status";
		internal const string FIND_BEGIN		= "_find_begin";
		internal const string FIND_END			= "_find_end";
		internal const string SEGMENT_START		= "_start";
		internal const string SEGMENT_END		= "_end";
		internal const string TIMEOUT			= "_timeout";
		internal const string STATE				= "_state";
		internal const string AIM_ID			= "_aim_id";
		internal const string ERROR				= "error";

		/// <summary>
		/// These two are mutable statics, unlike the const names around them.
		/// </summary>
		internal	static string RelayNumber		= "_relay_number";
		internal	static string RelayStatus		= "_relay_status";
		
		internal const string MASTER_PORT		= "_port";
		internal const string BACKUP_PORT		= "_backup_port";
		
		/// <summary>
		/// Номер плечи/пленника. 0 - основное плечо/первый пленник, 1 - резервное плечо/второй пленник
		/// </summary>
		internal const string NUMBER			= "_number";
		
		/// <summary>
		/// Номер ячейки-датчика
		/// </summary>
		internal const string CELL_NUMBER		= "cell_number";

		/// <summary>
		/// Номер линии связи. Параметр обязателен для сегмента
		/// </summary>
		internal const string LINE				= "_line";
		
		/// <summary>
		/// Format for per-cell parameter names, e.g. cell_5.
		/// </summary>
		internal const string CELL_FMT_STRING	= "cell_{0}";

		/// <summary>
		/// The names from here down match the literal keys used in SET_ALARM_POINT messages.
		/// </summary>
		internal const string POINT_DIST = "point_dist";
		internal const string COLOR = "color";
		internal const string ALL_PARAMS_TO_MAP = "all_params_to_map";
		internal const string PROGRESS = "progress";

		/// <summary>
		/// Параметр имя стороны сегмента
		/// </summary>
		internal const string SIDE = "side";
		/// <summary>
		/// Параметр расстояние до точки
		/// </summary>
		internal const string DISTANCE = "distance";
		/// <summary>
		/// Параметр наличие тревоги
		/// </summary>
		internal const string ALARM = "alarm";
		/// <summary>
		/// Параметр наличие длительной тревоги
		/// </summary>
		internal const string LONG_ALARM = "long_alarm";
		/// <summary>
		/// Параметр наличие предыдущей тревоги
		/// </summary>
		internal const string WAS_ALARM = "was_alarm";
	}
}
