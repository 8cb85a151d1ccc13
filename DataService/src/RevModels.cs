/*
 * Declares three interfaces that share a Message string; IModel adds a bool Value and IRevModel a
 * bool Success.
 */
namespace DataService
{
    public interface BaseModel
    {
        string Message { get; set; }
    }

    public interface IModel: BaseModel
    {
        bool Value { get; set; }
    }

    /// <summary>
    /// Success and Message match the keys of the error JSON that RestServiceRepository builds.
    /// </summary>
    public interface IRevModel: BaseModel
    {
        bool Success { get; set; }
    }
}
