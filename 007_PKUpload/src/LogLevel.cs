namespace PKUpload
{
	/// <summary>Log levels in ascending severity (the logger compares them with &gt;=).</summary>
	public enum LogLevel
	{
		Debug,
		Info,
		Warning,
		Error
	}
}
