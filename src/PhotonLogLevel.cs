using UnityEngine;

/// <summary>Available logging levels for PUN. Less verbose means less logs but also less "expensive" debugging.</summary>
public enum PhotonLogLevel
{
	/// <summary>The least verbose log level. Use this when you release an app.</summary>
    ErrorsOnly,

	/// <summary>This log level is useful when you test your game. It logs warnings and errors.</summary>
	Informational,

	/// <summary>The most verbose logging level may use more performance. While not the default, but it's sometimes needed by the devs at Exit Games.</summary>
    Full,
}
