/*
 * Groups a WebClient with two long identifiers; it has no behavior of its own.
 */
using System.Net;

namespace SharedExtentionMethods.Models;

public class WebClientItem
{
    public WebClient Download { get; set; }
    public long SessionFileNameId { get; set; }
    public long ChatId { get; set; }
}
