/// <summary>
/// JsonUtility fills these fields from the IP lookup response, matching each field name to a JSON
/// key of the same name.
/// </summary>
public class IpInfo
{
    public string status;
    public string country;
    public string countryCode;
    public string region;
    public string regionName;
    public string city;
    public string zip;
    public string lat;
    public string lon;
    public string timezone;
    public string isp;
    public string org;
    public string query;
}
