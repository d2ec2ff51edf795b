// Stands in for the hardware-info plug-in's Hardware.Info namespace. The scripts only name the
// namespace (using DeviceInfo = Hardware.Info;) and call nothing in it, so it holds one empty type.
namespace Hardware.Info
{
    public static class Device
    {
    }
}
