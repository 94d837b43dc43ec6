/// <summary>
/// Returns nCube.Md5Sum of the string, lower-cased.
/// </summary>
public class md5functions {
	public static string Md5Sum(string strToEncrypt) {
		return nCube.Md5Sum(strToEncrypt).ToLower();
	}
}
