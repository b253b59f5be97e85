using System.Collections.Generic;
using Xunit;

/// The start's init manager (RxApplication.InitAdd, StateInitManager, StateHandleInitManager).
public class StartTests
{
	[Fact]
	public void InitCallbacksRunByPriorityWithTheirTagAndData()
	{
		RxCallbackManager lManager = new RxCallbackManager();
		List<string> lCalls = new List<string>();
		RxObjectCallback.Callback lCallback = (pTagStr, pUserData) => lCalls.Add(pTagStr + ":" + pUserData);
		lManager.Add("audio", 5, "a", lCallback);
		lManager.Add("net", 1, "n", lCallback);
		lManager.Add("gfx", 3, null, lCallback);

		lManager.Sort();
		lManager.Handle();

		Assert.Equal(new[] { "net(1):n", "gfx(3):", "audio(5):a" }, lCalls);
	}
}
