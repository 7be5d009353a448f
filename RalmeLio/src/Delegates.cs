/*
 * Delegate types for events that pass devices, locations, routes, markers, map options, history,
 * fences and the map centre between parts of the app. Each returns void, so a subscriber cannot
 * hand a result back to whoever raised the event.
 */
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace RalmeLio
{
    public delegate void PositionChangedHandler(CMDevice Device);
    public delegate void IconChangedHandler(CMDevice Device);
    public delegate void MotionAlarmChangedHandler(CMDevice Device);
    public delegate void CurrentLocationChangedHandler(Coordinates Location);
    public delegate void RouteUpdatedHandler(List<Location> Route);
    public delegate void MarkerUpdatedHandler(CMMarker Marker, byte[] Image);
    public delegate void MarkerMovedHandler(CMMarker Marker);
    /// <summary>
    /// Traffic and StartStopOnly arrive together, so each raise carries both settings at once.
    /// </summary>
    public delegate void MapFeaturesHandler(bool Traffic, bool StartStopOnly);
    public delegate void HistoryUpdatedHandler(Data[] History);
    public delegate void FencesUpdatedHandler(List<Fence> Fences);
    public delegate void FenceSelectedHandler(Fence Fence);
    public delegate void DeviceSelectedHandler(CMDevice Device);
    public delegate void CenterChangedHandler(Position Center);
}
