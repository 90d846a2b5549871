using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GarvaTo.Internal;
using GarvaTo.Private.Serialisation;
using GarvaTo.Private.Settings;
using GarvaTo.Private.Types;
using GarvaTo.Types;
using PrivatePartials = GarvaTo.Private.Types.PrivatePartials;

namespace GarvaTo.Private.Analytics
{
    /// <summary>
    /// Batches user events, sending primary events at once and holding secondary ones until
    /// CacheLimit is reached. The queue is mirrored to a file so it survives offline periods; all
    /// public entry points serialise on one semaphore.
    /// </summary>
    public sealed class AnalyticsBatcher : IAnalyticsBatcher
    {
        #region Private Members

        private const string FgCacheFileName = "FgAnalyticsCache.dat";

        private readonly IMusicClient _musicClient;
        private readonly ISerialiser _serializer;
        private readonly INetworkStatus _networkStatus;
        /// <summary>
        /// Single-count semaphore: every public method holds it across awaits, so the queue and the
        /// cache file are never touched by two callers at once.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        private readonly int _maxBatchSize;
        private readonly int _maxNumberEvents;
        private bool _initialised;
        private IBackgroundEventsBatcher _backgroundEventsBatcher;

        #endregion

        #region Constructors

        /// <param name="musicClient">Music client used for scheduling/sending the batches</param>
        /// <param name="serializer">Serialiser used to save the batches to disk</param>
        /// <param name="networkStatus">Info on network connectivity/status</param>
        /// <param name="secondaryCacheLimit">The batcher will store x secondary tier events 
        /// before processing them in one batch</param>
        /// <param name="maxBatchSize">Max number of events to send in each batch (default 100)</param>
        /// <param name="maxNumberSavedEvents">The batcher will store at most this many events to the 
        /// serialiser cache file. Setting this limit will cause the cache to be truncated at the end 
        /// (destroying higher priority events in favour of lower)</param>
        public AnalyticsBatcher(IMusicClient musicClient, ISerialiser serializer, INetworkStatus networkStatus, IBackgroundEventsBatcher backgroundEventsBatcher = null, int secondaryCacheLimit = 10, int maxBatchSize = 100, int maxNumberSavedEvents = 1500)
        {
            BatcherQueue = new List<UserEvent>();

            CacheLimit = secondaryCacheLimit;
            _maxBatchSize = maxBatchSize;
            _maxNumberEvents = maxNumberSavedEvents;
            _backgroundEventsBatcher = backgroundEventsBatcher ?? new NullBackgroundEventsBatcher();

            if (musicClient == null)
            {
                throw new ArgumentNullException("musicClient");
            }
            _musicClient = musicClient;

            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
            _serializer = serializer;

            if (networkStatus == null)
            {
                throw new ArgumentNullException("networkStatus");
            }
            _networkStatus = networkStatus;
        }

        #endregion

        #region Behaviours

        /// <summary>
        /// Add an event to the queue. 
        /// Calls SendQueueAsync if the event type is Primary, or if the secondary queue size limit 
        /// is reached. Otherwise event is enqueued. Only if there is no network will the event 
        /// always be enqueued.
        /// </summary>
        /// <param name="userEvent">The event to send in this request</param>
        /// <returns>
        /// Success: No exceptions thrown.
        /// Failures: Any network or communications error coupled with a full 'BatcherQueue' could cause an exception to be thrown.
        /// </returns>
        public async Task AddAsync(UserEvent userEvent)
        {
            try
            {
                // The wait sits inside the try, so if it throws, the finally still releases a
                // semaphore that was never taken.
                await _semaphore.WaitAsync();

                if (!_initialised)
                {
                    // Loading the on-disk cache lazily under the lock keeps events from a previous
                    // session ahead of anything enqueued now.
                    await InitialiseAsync();
                }

                if (!_networkStatus.IsNetworkAvailable)
                {
                    await EnqueueAsync(userEvent);
                }
                else if (userEvent.Priority == PrivatePartials.EventPriority.Primary)
                {
                    await SendQueueAsync(userEvent);
                }
                else
                {
                    await ProcessSecondaryEvent(userEvent);
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        ///<param name="userEvents">The events to enqueue/send</param>
        ///<remarks>
        /// Please see AddAsync(UserEvent) for more info 
        /// on the behavior of this method.
        ///</remarks>
        public async Task AddAsync(ICollection<UserEvent> userEvents)
        {
            try
            {
                await _semaphore.WaitAsync();

                if (!_initialised)
                {
                    await InitialiseAsync();
                }

                if (!_networkStatus.IsNetworkAvailable)
                {
                    await EnqueueAsync(userEvents.ToList());
                }
                else if (userEvents.Any(e => e.Priority == PrivatePartials.EventPriority.Primary))
                {
                    // A mixed collection is queued first so its primary events go to the head,
                    // then the whole queue is sent in one pass.
                    await EnqueueAsync(userEvents.ToList());
                    await SendQueueAsync();
                }
                else
                {
                    foreach (var userEvent in userEvents)
                    {
                        await ProcessSecondaryEvent(userEvent);
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Send all enqueued events without retrying failed batches, then clear the queue.
        /// </summary>
        public async Task FlushAsync()
        {
            try
            {
                await _semaphore.WaitAsync();

                if (!_initialised)
                {
                    await InitialiseAsync();
                }

                // Send the entire queue without retries if we have network connectivity. Otherwise don't send as that will just trigger more retry events
                if (_networkStatus.IsNetworkAvailable)
                {
                    await SendQueueAsync(null, false);
                }

                // Either way, clear the queue and save it to disk
                BatcherQueue.Clear();
                await SerializeAsync();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        #endregion

        #region OS Cross Queue Access

        ///<summary>Number of secondary events to enqueue before sending a batch.</summary>
        public int CacheLimit { get; private set; }

        internal List<UserEvent> BatcherQueue { get; private set; }

        #endregion

        #region Private Implementation 

        /// <summary>
        /// Examines the number of Secondary events enqueued to determine whether to enqueue 
        /// this latest event, or to send the batch (including this latest event)
        /// </summary>
        /// <param name="userEvent">The latest event passed to the batcher</param>
        private async Task ProcessSecondaryEvent(UserEvent userEvent)
        {
            // Counts the incoming event too: with CacheLimit 10, the tenth secondary event
            // triggers a send of 9 queued plus itself.
            if (BatcherQueue.Count + 1 >= CacheLimit)
            {
                await SendQueueAsync(userEvent);
            }
            else if (BatcherQueue.Count(x => x.Priority == PrivatePartials.EventPriority.Primary) > 0)
            {
                //If we have anything less than the cache size then check you don't have a primary event queued, to increase 
                //primary event processing speed. ie if someone only clicks one button, we shouldn't stop them as we
                //can send the primary events straight away.
                await SendQueueAsync(userEvent);
            }
            else
            {
                await EnqueueAsync(userEvent);
            }
        }

        /// <summary>
        /// Load any on-disk serialized event data into the memory queue, then set the initialized flag.
        /// </summary>
        private async Task InitialiseAsync()
        {
            if (!_initialised)
            {
                // A missing file is a normal first run; the queue simply starts empty.
                var cacheFileExists = await _serializer.ExistsAsync(FgCacheFileName, isExternalStorage: false);
                if (cacheFileExists)
                {
                    var events = await _serializer.LoadAsync<UserEvent[]>(FgCacheFileName);
                    if (events != null)
                    {
                        BatcherQueue.AddRange(events);
                    }
                }
                // Set even when nothing was loaded, so the file is read at most once per instance.
                _initialised = true;
            }
        }

        /// <summary>
        /// Sends all queued batches.
        /// Posts each batch in its own request, and if a request fails it reenqueues the individual batch at the head of the queue
        /// </summary>
        /// <param name="eventToSend">Event to send in this request, null if just sending the queue</param>
        /// <param name="retryFailedBatches">Re-enqueue any batches left un-delivered (default:true)</param>
        private async Task SendQueueAsync(UserEvent eventToSend = null, bool retryFailedBatches = true)
        {
            // Dequeuing empties BatcherQueue and saves it before any post is attempted; failures
            // are only recovered through the re-enqueue below.
            var batches = await GetAllBatchesAsync(eventToSend);
            var postTasks = new Task[batches.Count];
            for (int i = 0; i < batches.Count; i++)
            {
                postTasks[i] = _musicClient.AddUserHistoryAsync(batches[i]);
            }


            // Try sending everything 
            await Task.WhenAll(postTasks);

            if (retryFailedBatches)
            {
                // any batch that ended in failure, i.e. Result != null and Result is not 400 ..put back on the queue 
                for (int i = 0; i < batches.Count; i++)
                {
                    // Assumes AddUserHistoryAsync returns Task<Response>; any other task type
                    // makes this cast throw.
                    var task = (Task<Response>)postTasks[i];
                    var hasResult = task.Result != null;
                    // 400 responses are dropped rather than retried, since resending the same
                    // batch would be rejected again. A null result is not retried either.
                    var retry = hasResult && task.Result.StatusCode != System.Net.HttpStatusCode.BadRequest;
                    if (retry && !task.Result.Succeeded)
                    {
                        // Re-enqueueing splits the batch by priority, so its primary events go
                        // back to the head and its secondary events to the tail.
                        await EnqueueAsync(batches[i]);
                    }
                }
            }
        }

        private async Task EnqueueAsync(UserEvent userEvent)
        {
            await EnqueueAsync(new List<UserEvent> { userEvent });
        }

        private async Task EnqueueAsync(List<UserEvent> userEvents)
        {
            //Enqueue in order of events
            BatcherQueue.AddRange(userEvents.Where(x => x.Priority == PrivatePartials.EventPriority.Secondary));
            // Inserted at index 0, so the newest primary events come before older ones. Secondary
            // events keep their arrival order at the tail.
            BatcherQueue.InsertRange(0, userEvents.Where(x => x.Priority == PrivatePartials.EventPriority.Primary));

            // Trimming only starts 10 past the limit, so the list is not cut on every single add.
            // With the default of 1500, it drops back to 1500 once it exceeds 1510.
            const int hysteresis = 10;
            if (BatcherQueue.Count > _maxNumberEvents + hysteresis)
            {
                //Remove events from the end of the batch to retain higher priority events that are at the front
                BatcherQueue.RemoveRange(_maxNumberEvents, BatcherQueue.Count - _maxNumberEvents);
            }
            await SerializeAsync();
        }

        private async Task SerializeAsync()
        {
            await _serializer.SaveAsync(FgCacheFileName, BatcherQueue.ToArray());
        }

        private async Task<List<UserEvent>> DequeueNextBatchAsync()
        {
            var events = new List<UserEvent>();
            if (BatcherQueue.Count > 0)
            {
                // Take copes with queues smaller than _maxBatchSize; RemoveRange then removes
                // exactly as many as were taken.
                events.AddRange(BatcherQueue.Take(_maxBatchSize));
                BatcherQueue.RemoveRange(0, events.Count);
                await SerializeAsync();
            }
            return events;
        }

        /// <summary>
        /// Merges backgroundly stored events into the BatcherQueue then generates all of the batches to send
        /// </summary>
        private async Task<List<List<UserEvent>>> GetAllBatchesAsync(UserEvent eventToInclude = null)
        {
            // Need to join events that have been batched in the background (so were not serialized as part of the main cache)
            // Added last as conceptually, the background batch will always occur after we've added to the fg cache
            BatcherQueue.AddRange(await _backgroundEventsBatcher.GetEventsAsync());

            var batches = new List<List<UserEvent>>();
            List<UserEvent> batch;
            do
            {
                batch = await DequeueNextBatchAsync();

                if (eventToInclude != null)
                {
                    // The extra event rides in the first batch, so that batch can hold
                    // _maxBatchSize + 1 events. It is also never written to the cache unless its
                    // batch fails and is re-enqueued.
                    batch.Add(eventToInclude);
                    eventToInclude = null;
                }

                if (batch.Count > 0)
                {
                    DebugLogger.Instance.WriteLog("AnalyticsBatcher:GetAllBatchesAsync | Processing batch of size {0}.", batch.Count);
                    batches.Add(batch);
                }
            }
            while (batch.Count > 0);

            return batches;
        }
        #endregion
        class NullBackgroundEventsBatcher : IBackgroundEventsBatcher
        {
            public Task<List<UserEvent>> GetEventsAsync() => Task.FromResult(_noEvents);
            readonly List<UserEvent> _noEvents = new List<UserEvent>();
        }
    }
}
