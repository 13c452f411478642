/// <summary>
/// Signature of a callback that receives one promo code as a string.
/// </summary>
public delegate void DLPromoCode_CallBack(string code);
