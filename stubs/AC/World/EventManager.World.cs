// Stand-in for Adventure Creator's EventManager: the hotspot events (AC stand-in; see README). The speech, path, inventory, trigger and nav-mesh events the world parts raise are declared in AC/Core/EventManager.cs.
namespace AC
{
    public partial class EventManager
    {
        public delegate void Delegate_Hotspot(Hotspot hotspot);

        public event Delegate_Hotspot OnHotspotSelect, OnHotspotDeselect;

        public void Call_OnHotspotSelect(Hotspot hotspot) { OnHotspotSelect?.Invoke(hotspot); }
        public void Call_OnHotspotDeselect(Hotspot hotspot) { OnHotspotDeselect?.Invoke(hotspot); }
    }
}
