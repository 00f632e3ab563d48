// Own class the first commit uses and lacks (CompanyCultureDown reads the product-server status
// against APIFunc.APIReturnCode).
public class APIFunc
{
	/// <summary>
	/// Status codes of a server reply; 0 is success, as the reply's &lt;status&gt; carries it.
	/// </summary>
	public enum APIReturnCode
	{
		ApiReturn_Suess = 0,
		ApiReturn_OtherError,
		ApiReturn_Again
	}
}
