namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// How HttpClientHelper sends a request: a GET with the branch in the query, a JSON body
    /// {Item, InistituteBranch}, or a form from a dictionary.
    /// </summary>
    public enum RequestTypes
    {
        GetData,
        SendDataByDynamic,
        PostDataByDictionary,
    }
}
