using System;
using Xunit;

public class StartTests
{
	[Fact]
	public void Placeholder()
	{
		TestSupport.ResetProgram();
		Assert.Empty(Program.MainContext.Vaults);
	}
}
