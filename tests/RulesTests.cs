using FenmeLix;
using VeldaTec.Common;
using Xunit;

// 登录与注册界面依赖的输入规则, 以及密码界面保存的 MD5
public class RulesTests
{
	[Theory]
	[InlineData("13812345678", true)]
	[InlineData("12812345678", false)]
	[InlineData("1381234567", false)]
	[InlineData("13812345678x", false)]
	public void IsPhone_AcceptsElevenDigitMobileNumbers(string phone, bool expected)
	{
		Assert.Equal(expected, CommFuns.IsPhone(phone));
	}

	[Theory]
	[InlineData("abc123", true)]
	[InlineData("abc12", false)]
	[InlineData("abc 123", false)]
	[InlineData("a@b#c$d%e^f&g*h.i~j!", true)]
	public void IsPasswork_AcceptsSixToTwentyTwoAllowedCharacters(string password, bool expected)
	{
		Assert.Equal(expected, CommFuns.IsPasswork(password));
	}

	[Fact]
	public void MD5Hash_IsLowercaseHexOfUtf8()
	{
		Assert.Equal("e10adc3949ba59abbe56e057f20f883e", Crypt.MD5Hash("123456"));
	}
}
