/*
 * An Interfaces.Message type carrying two independent settable properties that nothing here
 * validates.
 */
namespace Navigator
{
public class UploadDownloadMessage: Interfaces.Message
	{
public DataTypes.UploadDownloadFunctions UploadDownloadFunctions {get;set;}
public DataTypes.Operations OPERATIONS {get;set;}
/// <summary>
/// Both properties keep their type defaults until a caller assigns them.
/// </summary>
public UploadDownloadMessage ()
    {
    }
     }
}
