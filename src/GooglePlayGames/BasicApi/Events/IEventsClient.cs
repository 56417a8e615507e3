/*
 * Client contract for Play Games events: fetch all events or one event from a chosen data source,
 * with status and result passed to a callback, or increment an event by a given number of steps.
 */
namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    public interface IEventsClient
    {
        void FetchAllEvents(GooglePlayGames.BasicApi.DataSource source, Action<ResponseStatus, List<IEvent>> callback);
        void FetchEvent(GooglePlayGames.BasicApi.DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
