/*
 * Declares a sealed exception type that adds nothing to Exception, so only its type tells it
 * apart.
 */
using System;

#region Исключения

public sealed class CryptoException : Exception
{
	#region Методы

	public CryptoException():
		base()
	{
	}
	#endregion
}
#endregion
