using System;
using System.Collections.Generic;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Choice of action triggers that can be fired off by the Addition of a GameBuild - A user has added a new GameBuild to a
    /// title
    /// </summary>
    public class TitleAddedGameBuildEventData : PlayStreamEventBase
    {
        /// <summary>
        /// The id of the build that was added.
        /// </summary>
        public string BuildId;
        /// <summary>
        /// Servers to allocate from.
        /// </summary>
        public List<Region> Regions;
        /// <summary>
        /// How many games should have fewer than max players before the system will spin up a new game server instance. If not
        /// set, this will default to 0.
        /// </summary>
        public int MinFreeGameSlots;
        /// <summary>
        /// The maximum number of games a single game host can run simultaneously. If not set, this will default to 1.
        /// </summary>
        public int MaxGamesPerHost;
        /// <summary>
        /// Id of the user who added the build, by the same pattern as the UserId fields documented
        /// on other title events in this file.
        /// </summary>
        public string UserId;
        /// <summary>
        /// Developer account id paired with UserId. Like every string field here, it is null when
        /// the payload omits it.
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by preUpdate of the Title level API Settings - A user has updated the
    /// settings
    /// </summary>
    public class TitleAPISettingsChangedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// What the Title level Settings were before the update
        /// </summary>
        public APISettings PreviousSettingsValues;
        /// <summary>
        /// What the title level Settings were set to after the update
        /// </summary>
        public APISettings SettingsValues;
        /// <summary>
        /// Id of the user who changed the settings. Compare PreviousSettingsValues with
        /// SettingsValues to see what changed.
        /// </summary>
        public string UserId;
        /// <summary>
        /// Developer account id paired with UserId for the settings change.
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by an update to the catalog
    /// </summary>
    public class TitleCatalogUpdatedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Version of the Catalog being updated
        /// </summary>
        public string CatalogVersion;
        /// <summary>
        /// whether the catalog was deleted
        /// </summary>
        public bool Deleted;
        /// <summary>
        /// Id of the user that either updated or deleted the catalog
        /// </summary>
        public string UserId;
        /// <summary>
        /// Developer Id of the user that either updated or deleted the catalog
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by a client being rate limited
    /// </summary>
    public class TitleClientRateLimitedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// URL to the graph - for Reference purpose
        /// </summary>
        public string GraphUrl;
        /// <summary>
        /// Id of the alert event associated with this event, used for grouping alert events together. They all have the same
        /// alertEventId
        /// </summary>
        public string AlertEventId;
        /// <summary>
        /// Name of the api that this client was rate limited for
        /// </summary>
        public string API;
        /// <summary>
        /// Error code of the alert event
        /// </summary>
        public string ErrorCode;
        /// <summary>
        /// level of the alert event - Critical, Moderate or Normal
        /// </summary>
        public AlertLevel? Level;
        /// <summary>
        /// StateType of the alert event - added or removed
        /// </summary>
        public AlertStates? AlertState;
    }

    /// <summary>
    /// Choice of action triggers that can be fired by a Scheduled Task completing
    /// </summary>
    public class TitleCompletedTaskEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name that identifies the task type. Also known as scheduledTask in other APIs.
        /// </summary>
        public string TaskType;
        /// <summary>
        /// Identifier for the instance of the task that just completed
        /// </summary>
        public string TaskInstanceId;
        /// <summary>
        /// True when the run was aborted. AbortedAt carries a value only in that case, so check
        /// this flag first.
        /// </summary>
        public bool IsAborted;
        /// <summary>
        /// A timestamp of when the task was aborted, if it was aborted
        /// </summary>
        public DateTime? AbortedAt;
        /// <summary>
        /// Completion status of the task run.
        /// </summary>
        public TaskInstanceStatus? Result;
        /// <summary>
        /// A JSON object which must match the schema associated with the TaskType.
        /// </summary>
        public object Summary;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by the creation of a scheduled task
    /// </summary>
    public class TitleCreatedTaskEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name and id of the task that was created. This uses NameIdentifier, while
        /// TitleScheduledCloudScriptExecutedEventData uses the identically shaped NameId.
        /// </summary>
        public NameIdentifier ScheduledTask;
        /// <summary>
        /// Id of the user triggering this event
        /// </summary>
        public string UserId;
        /// <summary>
        /// Id of the Developer account user triggering this event
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by the deletion of a scheduled task
    /// </summary>
    public class TitleDeletedTaskEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name and id of the task that was deleted, in the same NameIdentifier shape as the create
        /// and update events.
        /// </summary>
        public NameIdentifier ScheduledTask;
        /// <summary>
        /// Id of the user triggering this event
        /// </summary>
        public string UserId;
        /// <summary>
        /// Id of the Developer account user triggering this event
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by a title exceeding a limit
    /// </summary>
    public class TitleExceededLimitEventData : PlayStreamEventBase
    {
        /// <summary>
        /// the id of the limit
        /// </summary>
        public string LimitId;
        /// <summary>
        /// Name of the limit, used for Reporting purpose
        /// </summary>
        public string LimitDisplayName;
        /// <summary>
        /// Nullable, so a payload without a unit stays null instead of reading as the enum's first
        /// member. LimitValue and Value are in this unit.
        /// </summary>
        public MetricUnit? Unit;
        /// <summary>
        /// Maximum value of the limit
        /// </summary>
        public double LimitValue;
        /// <summary>
        /// current value of the limit
        /// </summary>
        public double Value;
        /// <summary>
        /// List of key Details of the limit, can be the same as Value to be on the safe side
        /// </summary>
        public Dictionary<string, object> Details;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by number of errors exceeding X % of total events
    /// </summary>
    public class TitleHighErrorRateEventData : PlayStreamEventBase
    {
        /// <summary>
        /// URL to the graph - for Reference purpose
        /// </summary>
        public string GraphUrl;
        /// <summary>
        /// Id of the alert event associated with this event, used for grouping alert events together. They all have the same
        /// alertEventId
        /// </summary>
        public string AlertEventId;
        /// <summary>
        /// Name of the api that this client was rate limited for
        /// </summary>
        public string API;
        /// <summary>
        /// Error code of the alert event
        /// </summary>
        public string ErrorCode;
        /// <summary>
        /// level of the alert event - Critical, Moderate or Normal
        /// </summary>
        public AlertLevel? Level;
        /// <summary>
        /// StateType of the alert event - added or removed
        /// </summary>
        public AlertStates? AlertState;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by an internal Title Service initiating a password reset.
    /// </summary>
    public class TitleInitiatedPlayerPasswordResetEventData : PlayStreamEventBase
    {
        /// <summary>
        /// The ID of the player who requested the password reset.
        /// </summary>
        public string PlayerId;
        /// <summary>
        /// The player's recovery email address.
        /// </summary>
        public string PlayerRecoveryEmailAddress;
        /// <summary>
        /// The ID of the password reset.
        /// </summary>
        public string PasswordResetId;
        /// <summary>
        /// Id of the user triggering this event
        /// </summary>
        public string UserId;
        /// <summary>
        /// Id of the Developer account user triggering this event
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by approval of Us limit change
    /// </summary>
    public class TitleLimitChangedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// ID of the limit
        /// </summary>
        public string LimitId;
        /// <summary>
        /// Name of the limit, used for Reporting purpose
        /// </summary>
        public string LimitDisplayName;
        /// <summary>
        /// Unit for PreviousValue and Value. It is nullable for the same reason as in
        /// TitleExceededLimitEventData.
        /// </summary>
        public MetricUnit? Unit;
        /// <summary>
        /// ID of transaction for this pricing
        /// </summary>
        public string TransactionId;
        /// <summary>
        /// previous price for this limit
        /// </summary>
        public double? PreviousPriceUSD;
        /// <summary>
        /// This is the same as the API Limit. so Previous API Limit
        /// </summary>
        public double? PreviousValue;
        /// <summary>
        /// price for this limit
        /// </summary>
        public double? PriceUSD;
        /// <summary>
        /// This is the same as the API Limit. so current API Limit
        /// </summary>
        public double? Value;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by an Update to an existing GameBuild
    /// </summary>
    public class TitleModifiedGameBuildEventData : PlayStreamEventBase
    {
        /// <summary>
        /// The Id of the build that was modified
        /// </summary>
        public string BuildId;
        /// <summary>
        /// Servers to allocate from.
        /// </summary>
        public List<Region> Regions;
        /// <summary>
        /// How many games should have fewer than max players before the system will spin up a new game server instance. If not
        /// set, this will default to 0.
        /// </summary>
        public int MinFreeGameSlots;
        /// <summary>
        /// The maximum number of games a single game host can run simultaneously. If not set, this will default to 1.
        /// </summary>
        public int MaxGamesPerHost;
        /// <summary>
        /// Id of the user who modified the build. This mirrors TitleAddedGameBuildEventData field
        /// for field.
        /// </summary>
        public string UserId;
        /// <summary>
        /// Developer account id paired with UserId for the build change.
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by an CreateNews or DeleteNews.
    /// </summary>
    public class TitleNewsUpdatedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// The Id for the news that has been updated
        /// </summary>
        public string NewsId;
        /// <summary>
        /// Title name of the news
        /// </summary>
        public string NewsTitle;
        /// <summary>
        /// DateTime when the news was created
        /// </summary>
        public DateTime DateCreated;
        /// <summary>
        /// Determines whether the news is enabled or disabled
        /// </summary>
        public NewsStatus? Status;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off on approval of the request to change a title level permission policy
    /// </summary>
    public class TitlePermissionsPolicyChangedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name of the policy that has changed
        /// </summary>
        public string PolicyName;
        /// <summary>
        /// New statements that are added to the policy
        /// </summary>
        public string NewPolicy;
        /// <summary>
        /// Id of the user behind the policy change.
        /// </summary>
        public string UserId;
        /// <summary>
        /// Developer account id paired with UserId for the policy change.
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired by an Update of a CloudScript file for a title
    /// </summary>
    public class TitlePublishedCloudScriptEventData : PlayStreamEventBase
    {
        /// <summary>
        /// version number of the cloudscript file that was published
        /// </summary>
        public int Revision;
        /// <summary>
        /// Id of the user who published this Revision.
        /// </summary>
        public string UserId;
        /// <summary>
        /// Developer account id paired with UserId for the publish.
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Event that is fired off when a user updates a limit that either needs approval or is increasing monthly bill and hence
    /// triggers the Billing Flow
    /// </summary>
    public class TitleRequestedLimitChangeEventData : PlayStreamEventBase
    {
        /// <summary>
        /// ID of the limit
        /// </summary>
        public string LimitId;
        /// <summary>
        /// Name of the limit, used for Reporting purpose
        /// </summary>
        public string LimitDisplayName;
        /// <summary>
        /// Unit for PreviousValue and Value. It is nullable so that a missing unit is not mistaken
        /// for the enum's first member.
        /// </summary>
        public MetricUnit? Unit;
        /// <summary>
        /// ID of transaction for this pricing
        /// </summary>
        public string TransactionId;
        /// <summary>
        /// User selection of the pricing level before the limit was updated
        /// </summary>
        public string PreviousLevelName;
        /// <summary>
        /// previous price for this limit
        /// </summary>
        public double? PreviousPriceUSD;
        /// <summary>
        /// This is the same as the API Limit. so Previous API Limit
        /// </summary>
        public double? PreviousValue;
        /// <summary>
        /// User selection of the pricing level
        /// </summary>
        public string LevelName;
        /// <summary>
        /// price for this limit
        /// </summary>
        public double? PriceUSD;
        /// <summary>
        /// This is the same as the API Limit. so current API Limit
        /// </summary>
        public double? Value;
        /// <summary>
        /// Id of the user triggering this event
        /// </summary>
        public string UserId;
        /// <summary>
        /// Id of the Developer account user triggering this event
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired by successful execution of a Scheduled CloudScript task
    /// </summary>
    public class TitleScheduledCloudScriptExecutedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name and Id of the task for which the Job was run
        /// </summary>
        public NameId ScheduledTask;
        /// <summary>
        /// Name of the cloudscript function that was part of the task
        /// </summary>
        public string FunctionName;
        /// <summary>
        /// CloudScript execution result for the task
        /// </summary>
        public ExecuteCloudScriptResult CloudScriptExecutionResult;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by execution of a title handled action for secret keys
    /// </summary>
    public class TitleSecretKeyEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Internal Id of the secret key
        /// </summary>
        public string SecretKeyId;
        /// <summary>
        /// Name of the secret key, this is user recognizable name
        /// </summary>
        public string SecretKeyName;
        /// <summary>
        /// Whether this key has been disabled
        /// </summary>
        public bool? Disabled;
        /// <summary>
        /// DateTime when the key will expire
        /// </summary>
        public DateTime? ExpiryDate;
        /// <summary>
        /// Whether this key has been deleted. This event is not in use now
        /// </summary>
        public bool? Deleted;
        /// <summary>
        /// Id of the user updating or deleting the key
        /// </summary>
        public string UserId;
        /// <summary>
        /// Id of the developer that has created the account
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired by a Scheduled Task, which was just kicked off for its scheduled
    /// intervals. This can be invoked by the Scheduling Task Agent, as well as by manually kicking off the Scheduled Task from
    /// the UX.
    /// </summary>
    public class TitleStartedTaskEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name and id of the task being started. TaskInstanceId below identifies this particular
        /// run, and TitleCompletedTaskEventData reports the same id.
        /// </summary>
        public NameIdentifier ScheduledTask;
        /// <summary>
        /// Name that identifies the task type. Also known as scheduledTask in other APIs.
        /// </summary>
        public string TaskType;
        /// <summary>
        /// A JSON object which must match the schema associated with the TaskType.
        /// </summary>
        public object Parameter;
        /// <summary>
        /// Identifier for the instance of the task that just started
        /// </summary>
        public string TaskInstanceId;
        /// <summary>
        /// Id of the user that scheduled this task.
        /// </summary>
        public string ScheduledByUserId;
        /// <summary>
        /// Id of the user triggering this event
        /// </summary>
        public string UserId;
        /// <summary>
        /// Id of the Developer account user triggering this event
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by changes or removal of a statistic for a service
    /// </summary>
    public class TitleStatisticVersionChangedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name of the statistic for which change/removal was performed
        /// </summary>
        public string StatisticName;
        /// <summary>
        /// New version of the statistic. This is only available in the case of Change Statistic event
        /// </summary>
        public uint StatisticVersion;
        /// <summary>
        /// Nullable, so a change with no reset schedule stays null. ScheduledResetTime is filled in
        /// only when a reset applies.
        /// </summary>
        public StatisticResetIntervalOption? ScheduledResetInterval;
        /// <summary>
        /// the next datetime for when the statistic will be reset. This is only valid if the statistic version is being reset.
        /// </summary>
        public DateTime? ScheduledResetTime;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by an update to the store
    /// </summary>
    public class TitleStoreUpdatedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Version of the catalog that the stores are from
        /// </summary>
        public string CatalogVersion;
        /// <summary>
        /// Id of the specific store that was updated
        /// </summary>
        public string StoreId;
        /// <summary>
        /// whether the store was deleted
        /// </summary>
        public bool Deleted;
        /// <summary>
        /// Id of the user that either updated or deleted the store
        /// </summary>
        public string UserId;
        /// <summary>
        /// Developer Id of the user that either updated or deleted the store
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// Choice of action triggers that can be fired off by an update of a scheduled task
    /// </summary>
    public class TitleUpdatedTaskEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Name and id after the update. When HasRenamed is true, the name here is the new one.
        /// </summary>
        public NameIdentifier ScheduledTask;
        /// <summary>
        /// Whether the scheduled task that was updated was renamed. If so, this will return true
        /// </summary>
        public bool HasRenamed;
        /// <summary>
        /// Id of the user triggering this event
        /// </summary>
        public string UserId;
        /// <summary>
        /// Id of the Developer account user triggering this event
        /// </summary>
        public string DeveloperId;
    }

    /// <summary>
    /// InventoryInstance model type for CloudScript Coupons
    /// </summary>
    [Serializable]
    public class CouponGrantedInventoryItem
    {
        /// <summary>
        /// Id of this particular granted instance. Several instances can share one ItemId.
        /// </summary>
        public string InstanceId;
        /// <summary>
        /// Catalog item id. It is looked up in the catalog named by CatalogVersion.
        /// </summary>
        public string ItemId;
        /// <summary>
        /// Catalog version that ItemId belongs to. The same ItemId can differ between versions.
        /// </summary>
        public string CatalogVersion;
    }

    /// <summary>
    /// Log object entry for cloudscript results
    /// </summary>
    [Serializable]
    public class LogStatement
    {
        /// <summary>
        /// Debug/Info/Warning/Error or custom value reported by the script
        /// </summary>
        public string Level;
        /// <summary>
        /// arbitrary string value, up to 50 characters
        /// </summary>
        public string Message;
        /// <summary>
        /// arbitrary data object (can be beneficial for structured logging systems)
        /// </summary>
        public object Data;
    }

    /// <summary>
    /// Error details carried in ExecuteCloudScriptResult.Error. All three fields are free-form
    /// strings, and any of them may be null.
    /// </summary>
    [Serializable]
    public class ScriptExecutionError
    {
        /// <summary>
        /// Error is an enumerated type that will contain the name of the exception that was thrown during the function
        /// execution. For non-script exceptions, the value will be "JavascriptException". NOTE: mis-use of the enumerated type
        /// "JsExececutionException" (ignoring the other "Js*Exception" values) can be used to cause the function caller to
        /// receive a standard http error code (409/InternalError)
        /// </summary>
        public string Error;
        /// <summary>
        /// For application exceptions, this will include the exception message.
        /// </summary>
        public string Message;
        /// <summary>
        /// For scripting exceptions, this will include the exception stacktrace (if available)
        /// </summary>
        public string StackTrace;
    }

    /// <summary>
    /// Results of the execution of the CloudScript function
    /// </summary>
    [Serializable]
    public class ExecuteCloudScriptResult
    {
        /// <summary>
        /// Name of the CloudScript function that ran. TitleScheduledCloudScriptExecutedEventData
        /// also repeats it as its own FunctionName.
        /// </summary>
        public string FunctionName;
        /// <summary>
        /// Revision of the CloudScript that ran. It is an int, the same type as
        /// TitlePublishedCloudScriptEventData.Revision, so the two can be compared directly.
        /// </summary>
        public int Revision;
        /// <summary>
        /// Results returned by the CloudScript function
        /// </summary>
        public object FunctionResult;
        /// <summary>
        /// Entries logged during the function execution
        /// </summary>
        public List<LogStatement> Logs;
        /// <summary>
        /// The number of seconds that it took for the CloudScript function to execute
        /// </summary>
        public double ExecutionTimeSeconds;
        /// <summary>
        /// Processor time in seconds that the function used
        /// </summary>
        public double ProcessorTimeSeconds;
        /// <summary>
        /// Memory consumed by the function, in bytes
        /// </summary>
        public uint MemoryConsumedBytes;
        /// <summary>
        /// The number of external API requests issued by the CloudScript function
        /// </summary>
        public int APIRequestsIssued;
        /// <summary>
        /// The number of external HTTP requests issued by the CloudScript function
        /// </summary>
        public int HttpRequestsIssued;
        /// <summary>
        /// Information about the error, if any, that occurred during execution
        /// </summary>
        public ScriptExecutionError Error;
    }

    /// <summary>
    /// Player location. Unlike EventLocation, the continent and country codes here are not
    /// nullable.
    /// </summary>
    [Serializable]
    public class PlayerLocation
    {
        /// <summary>
        /// Not nullable, so a payload without a continent reads as the enum's first member rather
        /// than null.
        /// </summary>
        public ContinentCode ContinentCode;
        /// <summary>
        /// Not nullable, so a missing country also falls back to the enum's first member.
        /// </summary>
        public CountryCode CountryCode;
        public string City;
        /// <summary>
        /// Latitude in degrees. It is null when the position is unknown, so a genuine 0 stays
        /// distinguishable from a missing value.
        /// </summary>
        public double? Latitude;
        /// <summary>
        /// Longitude in degrees. It is nullable for the same reason as Latitude.
        /// </summary>
        public double? Longitude;
    }

    /// <summary>
    /// Ad campaign that a player was attributed to.
    /// </summary>
    [Serializable]
    public class AdCampaignAttribution
    {
        /// <summary>
        /// Ad platform name as a free string, not an enum.
        /// </summary>
        public string Platform;
        /// <summary>
        /// Campaign id as reported by that platform.
        /// </summary>
        public string CampaignId;
        /// <summary>
        /// Not nullable, so an absent timestamp reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime AttributedAt;
    }

    /// <summary>
    /// Value and stored ARN data needed for mobile push notifications
    /// </summary>
    [Serializable]
    public class PushNotificationRegistration
    {
        /// <summary>
        /// Nullable, so a registration without a platform stays null.
        /// </summary>
        public PushNotificationPlatform? Platform;
        /// <summary>
        /// ARN used as the push destination for this registration.
        /// </summary>
        public string NotificationEndpointARN;
    }

    /// <summary>
    /// One external login linked to a player. Username and Email stay null when the provider does
    /// not supply them.
    /// </summary>
    [Serializable]
    public class PlayerLinkedAccount
    {
        /// <summary>
        /// authentication providers
        /// </summary>
        public LoginIdentityProvider? Platform;
        /// <summary>
        /// unique identifier of the player within the external system (for the provider)
        /// </summary>
        public string PlatformUserId;
        /// <summary>
        /// username of the player within the external system
        /// </summary>
        public string Username;
        /// <summary>
        /// email address, as provided by the external system (if the account has one, and the provider gives this data)
        /// </summary>
        public string Email;
    }

    /// <summary>
    /// A player's value for one statistic at one version.
    /// </summary>
    [Serializable]
    public class PlayerStatistic
    {
        /// <summary>
        /// Id of this statistic entry. Name is the unique key used to look statistics up.
        /// </summary>
        public string Id;
        /// <summary>
        /// An int here, while TitleStatisticVersionChangedEventData.StatisticVersion is a uint, so
        /// convert before comparing the two.
        /// </summary>
        public int StatisticVersion;
        /// <summary>
        /// statistic value for the player
        /// </summary>
        public int StatisticValue;
        /// <summary>
        /// unique name of the statistic
        /// </summary>
        public string Name;
    }

    /// <summary>
    /// The name/id pair for the entity
    /// </summary>
    [Serializable]
    public class NameIdentifier
    {
        /// <summary>
        /// user specific name for the entity
        /// </summary>
        public string Name;
        /// <summary>
        /// Id of the entity
        /// </summary>
        public string Id;
    }

    /// <summary>
    /// Title API settings, used as the before-and-after pair in TitleAPISettingsChangedEventData.
    /// The bools are not nullable, so an omitted flag reads as false.
    /// </summary>
    [Serializable]
    public class APISettings
    {
        /// <summary>
        /// Enables the ability for clients to increment and decrement virtual currency values. Defaults to false, disabling
        /// client VC add and subtract functionality.
        /// </summary>
        public bool AllowClientToAddVirtualCurrency;
        /// <summary>
        /// Enables the ability for clients to increment and decrement virtual currency values. Defaults to false, disabling
        /// client VC add and subtract functionality.
        /// </summary>
        public bool AllowClientToSubtractVirtualCurrency;
        /// <summary>
        /// Enables the ability for clients to post player statistics for aggregation and leaderboard ranking. Defaults to
        /// false, disabling client player statistics functionality. This must be set to true to allow clients to push to
        /// tournaments.
        /// </summary>
        public bool AllowClientToPostPlayerStatistics;
        /// <summary>
        /// Enables clients to start games on Photon through the PlayFab client API. Defaults to false.
        /// </summary>
        public bool AllowClientToStartGames;
        /// <summary>
        /// Allows developers to delete users through the server API. Once the owner of a player id has requested to have their
        /// data deleted, this setting must be enabled to complete the action.
        /// </summary>
        public bool AllowServerToDeleteUsers;
        /// <summary>
        /// Generates transactions in the sandbox environment, making fake transactions in the Apple Sandbox and providing fake
        /// receipts to Sandbox Google Play. Transaction data is logged and can be viewed in the game manager.
        /// </summary>
        public bool UseSandboxPayments;
        /// <summary>
        /// Whether to use an external matchmaker such as Thunder Head.
        /// </summary>
        public bool UseExternalGameServerProvider;
        /// <summary>
        /// Allows multiple players to have the same display name
        /// </summary>
        public bool AllowNonUniquePlayerDisplayNames;
    }

    /// <summary>
    /// Location of an event
    /// </summary>
    [Serializable]
    public class EventLocation
    {
        /// <summary>
        /// Nullable here, unlike PlayerLocation, so an event without a resolved continent keeps
        /// null.
        /// </summary>
        public ContinentCode? ContinentCode;
        /// <summary>
        /// Nullable country code, so a missing country stays null rather than taking the enum's
        /// first member.
        /// </summary>
        public CountryCode? CountryCode;
        /// <summary>
        /// City name. It is null when no city was resolved.
        /// </summary>
        public string City;
        /// <summary>
        /// Latitude in degrees. Null means unknown, which keeps it distinct from a real 0.
        /// </summary>
        public double? Latitude;
        /// <summary>
        /// Longitude in degrees. It is nullable like Latitude.
        /// </summary>
        public double? Longitude;
    }

    /// <summary>
    /// The name/id pair for the entity
    /// </summary>
    [Serializable]
    public class NameId
    {
        /// <summary>
        /// user specific name for the entity
        /// </summary>
        public string Name;
        /// <summary>
        /// Id of the entity
        /// </summary>
        public string Id;
    }

    /// <summary>
    /// Determines Stat evaluation whether stat evaluation should proceed after the event has been saved and evaluated. A true
    /// value is not guarantee that PlayStream was able to execute successfully against the event.
    /// </summary>
    [Serializable]
    public class PlayStreamEventHistory
    {
        /// <summary>
        /// Id of the trigger that the fired the event for which this event is a response.
        /// </summary>
        public string ParentTriggerId;
        /// <summary>
        /// id of the event for which this event is a response.
        /// </summary>
        public string ParentEventId;
        /// <summary>
        /// True, if stat evaluation should proceed after the event has been saved and evaluated.
        /// </summary>
        public bool TriggeredEvents;
    }
}
