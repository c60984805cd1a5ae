namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// How HttpClientHelper sends a request: GetData is a GET with the branch in the query, Get a
    /// plain GET, GetWithQuery a GET with the item's properties as the query, GetDataById a GET
    /// with the item as the last path segment; SendDataByDynamic posts the JSON {Item,
    /// InistituteBranch}, PostDataByDictionary a form, Post the item itself as JSON, and PostData a
    /// JSON text given as is.
    /// </summary>
    public enum RequestTypes
    {
        GetData,
        SendDataByDynamic,
        PostDataByDictionary,
        Get,
        GetWithQuery,
        GetDataById,
        Post,
        PostData,
    }
}
