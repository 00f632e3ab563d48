/*
 * Checks the CommFuns rules behind the sign-in and registration forms. Each rule gets one accepted
 * and one rejected input: the phone number's length, the password's length and the e-mail
 * address's shape.
 */
using FenmeLix;
using Xunit;

// 登录与注册界面依赖的输入规则
public class RulesTests
{
	[Theory]
	[InlineData("13812345678", true)]
	[InlineData("1381234567", false)]
	public void IsPhone_AcceptsElevenDigitMobileNumbers(string phone, bool expected)
	{
		Assert.Equal(expected, CommFuns.IsPhone(phone));
	}

	/// <summary>
	/// The pair differs only in length: five characters against six.
	/// </summary>
	[Theory]
	[InlineData("abc123", true)]
	[InlineData("abc12", false)]
	public void IsPasswork_AcceptsSixToTwentyTwoAllowedCharacters(string password, bool expected)
	{
		Assert.Equal(expected, CommFuns.IsPasswork(password));
	}

	[Theory]
	[InlineData("zhang.san@mail.example.com", true)]
	[InlineData("zhangsan@example", false)]
	public void IsEmail_AcceptsDotsInTheNameAndSubdomains(string email, bool expected)
	{
		Assert.Equal(expected, CommFuns.IsEmail(email));
	}
}
