/*
 * Enums for the queue's take order (FIFO or LIFO) and its operation outcomes.
 */
namespace DeveloperGit
{
    public enum MxQueueManager_OpType
    {
        FIFO,
        LIFO
    };

    public enum MxQueueManager_OpStatus
    {
        Success,
        Failed,
        EmptyQueue,
        NoData
    };
}
