using iGUI;
using UnityEngine;
using Xunit;

public class SmokeCode : MonoBehaviour {
	public iGUIButton okButton;
	public static int clicks;
	public void okButton_Click(iGUIElement caller) { clicks++; }
}

public class SmokeTests {
	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer)]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	public void RootDrawsInjectsAndRoutesAClick(RuntimePlatform platform) {
		Harness.Reset(platform);
		SmokeCode.clicks = 0;
		iGUIRoot root = Harness.Root<SmokeCode>();
		iGUIButton ok = Harness.Add<iGUIButton>(root, "okButton", new Rect(10, 10, 100, 40));
		ok.label.text = "OK";
		Harness.Start(root);
		Assert.Same(ok, root.GetComponent<SmokeCode>().okButton);
		Assert.True(Harness.Drew("Style", "OK"), string.Join("\n", Player.DrawList));
		Harness.Click(ok.rect);
		Assert.Equal(1, SmokeCode.clicks);
	}
}
