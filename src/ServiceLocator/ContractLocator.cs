using System;
using System.ServiceModel;

namespace Framework.ServiceLocator
{
    /// <summary>
    /// Runs operations of a contract, each on a channel of its own.
    /// </summary>
    public static class ContractLocator
    {
        /// <summary>
        /// Run an operation on a new channel
        /// </summary>
        /// <param name="action">Operation to run</param>
        /// <param name="channelDelegate">Creates the channel; it is given the contract's type</param>
        public static void RunContract<T>(Action<T> action, Func<Type, T> channelDelegate)
        {
            GetFromContract<T, object>(channel => { action(channel); return null; }, channelDelegate);
        }

        /// <summary>
        /// Run an operation on a new channel, close it and return the result; on failure the
        /// channel is aborted and the exception rethrown.
        /// </summary>
        /// <param name="func">Operation to run</param>
        /// <param name="channelDelegate">Creates the channel; it is given the contract's type</param>
        /// <returns>Result of the operation.</returns>
        public static TResult GetFromContract<T, TResult>(Func<T, TResult> func, Func<Type, T> channelDelegate)
        {
            T channel = channelDelegate(typeof(T));
            var communication = (ICommunicationObject)channel;
            try
            {
                TResult result = func(channel);
                communication.Close();
                return result;
            }
            catch
            {
                communication.Abort();
                throw;
            }
        }
    }
}
