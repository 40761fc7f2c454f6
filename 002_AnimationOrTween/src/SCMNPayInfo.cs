/// <summary>
/// Carries the code, serial and telco entered for a CMN payment.
/// </summary>
public struct SCMNPayInfo
{
    public string DataSerial { get; set; }
    public string DataCode { get; set; }
    public string Telco { get; set; }
}
