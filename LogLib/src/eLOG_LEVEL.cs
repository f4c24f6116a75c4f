namespace LogLib
{
	/// <summary>
	/// The level names of the log-in splash (CommonMessageForms' ServerStatusCheckForm), cast to int for
	/// LogManager.OutputDebugString.
	/// </summary>
	public enum eLOG_LEVEL
	{
		ACE_LM_DEBUG,
	}
}
