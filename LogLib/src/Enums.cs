// The levels and sub-types the parts pass to LogManager.OutputDebugString.
namespace LogLib
{
	public enum LOG_LEVEL
	{
		DEBUG,
		INFO,
		TRACE,
		/// <summary>
		/// DEBG shares DEBUG's value 0, so the two compare equal and either name may be returned by
		/// ToString.
		/// </summary>
		DEBG = DEBUG,
	}

	public enum DEBUG_LEVEL
	{
		ABSOLUTE,
		ERROR,
		HIGH,
		INFO,
		LOW,
		PERSONAL,
	}

	public enum DEBUG_LOG_TYPE
	{
		MEDIA,
	}

	public enum LOG_SYS_TYPE
	{
		SYS_DETAIL,
	}

	public enum SUB_LOG_TYPE
	{
		CM_COMMON,
		CONFIGURATION,
		Dbg_BizCall,
		DEBUG,
		Err_BizCallError,
		ERROR,
		EXCEPTION,
		FILE,
		FLOW_START_END,
		IMPORTANT,
		LOG_TYPE_E_ERR,
		REQ,
		SLT_SYSTEMMAN,
		STARTUP,
		SUB_LOG_EXCEPTION_1,
		TYPE_DETAIL1,
		TYPE_ERROR,
		/// <summary>
		/// DEBuge repeats DEBUG's value 3, so it adds no new value and shifts no member.
		/// </summary>
		DEBUge = DEBUG,
	}
}
