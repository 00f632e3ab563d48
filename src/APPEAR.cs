// Own type the first commit uses and lacks (DataManage tests a product's Appear mask with it).
/// <summary>
/// Bits of a product's Appear mask, as GlobalData reads them: TEXTURE keeps TexturePath (the
/// product can be laid in scenes), PRODUCT keeps ProductPath (it shows in the product library).
/// </summary>
[System.Flags]
public enum APPEAR
{
	TEXTURE = 1,
	PRODUCT = 2
}
