/*
 * Contract for objects that carry a ServiceHeader, which can be read and replaced.
 */
namespace services
{
    public interface Service
    {
        ServiceHeader SrvcHeader { get; set; }   
    }
}
