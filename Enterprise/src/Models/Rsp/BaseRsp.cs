/*
 * Response base: Success flag and Message on BaseModel, implementing IRevModel.
 */
using DataService;

namespace Enterprise.Models.Rsp
{
    public class BaseRsp : BaseModel, IRevModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
           
        public BaseRsp() : base()
        {
            
        }
    }
}
