using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen.ACE
{
    /// <summary>
    /// Abstract AceObject.
    /// This class is a base to implement AceObject.
    /// </summary>
    internal abstract class AceObject : IAceObject
    {
        /// <summary>
        /// Compiled copy delegates are cached per pair of (object type, info type), so the
        /// expression compile runs once per pair and is shared across instances.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, Type>, Delegate> _copyDelegates = new ConcurrentDictionary<Tuple<Type, Type>, Delegate>();
        private readonly Delegate _resetInfoProps;
        private readonly Type _infoType;
        private object _info;
        /// <summary>
        /// Owner object model
        /// </summary>
        protected AceObjectModel Model { get; private set; }

        /// <summary>
        /// Event notifying that object was modified (after Create, Update or Delete).
        /// After object is deleted does not make sense to handle this event and track changes to this object.
        /// In this case DataStateChanged event should be tracked.
        /// </summary>
        public event ModifiedEventHandler Modified;

        /// <summary>
        /// Abstract AceObject constructor
        /// </summary>
        /// <param name="model">Object model</param>
        /// <param name="infoType">Type of class containing data. This type will be protected from changes in deriving classes</param>
        protected AceObject(AceObjectModel model, Type infoType)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            if (infoType == null)
                throw new ArgumentNullException(nameof(infoType));

            Model = model;
            _infoType = infoType;

            // A delegate cached for this pair is reused. The copy only runs once info values
            // exist.
            _resetInfoProps = _copyDelegates.GetOrAdd(Tuple.Create(GetType(), infoType), (t) =>
            {
                return createPropertyCopyDelegate(t.Item1, t.Item2);
            });
        }

        /// <summary>
        /// Abstract AceObject constructor
        /// </summary>
        /// <param name="model">Object model</param>
        /// <param name="info">Class containing data. This type will be protected from changes in deriving classes</param>
        protected AceObject(AceObjectModel model, object info)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            if (info == null)
                throw new ArgumentNullException(nameof(info));

            Model = model;
            _infoType = info.GetType();

            _resetInfoProps = _copyDelegates.GetOrAdd(Tuple.Create(GetType(), info.GetType()), (t) =>
            {
                return createPropertyCopyDelegate(t.Item1, t.Item2);
            });

            // Properties are filled from the info right away, and the info is kept as the baseline
            // for Reset().
            Reset(info);
        }

        /// <summary>
        /// Returns Task that creates the object in ACE
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        public Task CreateAsync(System.Threading.CancellationToken cancellationToken)
        {
            return executeApiChangeAsync(Modification.Created, cancellationToken);
        }

        /// <summary>
        /// Returns Task that updates the object in ACE
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        public Task UpdateAsync(System.Threading.CancellationToken cancellationToken)
        {
            checkInitialized();
            return executeApiChangeAsync(Modification.Updated, cancellationToken);
        }

        /// <summary>
        /// Returns Task that deletes the object in ACE
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        public virtual Task DeleteAsync(System.Threading.CancellationToken cancellationToken)
        {
            checkInitialized();
            return executeApiChangeAsync(Modification.Deleted, cancellationToken);
        }

        /// <summary>
        /// Resets object to values read from ACE
        /// </summary>
        internal void Reset()
        {
            // Before the object is created in the engine there is no baseline, so there is nothing
            // to restore.
            if (_info != null)
                _resetInfoProps.DynamicInvoke(this, _info);
        }

        /// <summary>
        /// Resets object to given values read from ACE including field values
        /// </summary>
        /// <param name="info">Object values</param>
        internal void Reset(object info)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // The type must match exactly, because the cached copy delegate was compiled for that
            // one info type. Derived types are rejected.
            if (!object.Equals(info.GetType(), _infoType))
                throw new ArgumentException("Bad type", nameof(info));

            // The info is stored before copying, so it becomes the new baseline that later
            // failures roll back to.
            _resetInfoProps.DynamicInvoke(this, _info = info);
        }

        async Task executeApiChangeAsync(Modification modification, CancellationToken cancellationToken,
            [CallerMemberName] string callerName = "")
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                await Model.API.ExecuteAsync(ace =>
                {
                    return executeApiChange(ace, modification, cancellationToken);
                }, $"{GetType().Name}.{callerName}");

                // The Modified event fires only after the engine call has succeeded.
                onModified(modification);
            }
            catch
            {
                // On any failure, including cancellation, local edits are thrown away and the last
                // values from the engine are restored.
                Reset();
                throw;
            }
        }

        API_RETURN_CODES_CS executeApiChange(AccessEngine ace, Modification modification, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            switch (modification)
            {
                case Modification.Created:
                    // Create is allowed only when no info values exist. Update and Delete need
                    // them.
                    if (_info != null)
                        throw new InvalidOperationException($"{GetType().Name} is aready created");
                    return create(ace);

                case Modification.Updated:
                    if (_info == null)
                        throw new InvalidOperationException($"{GetType().Name} is not created");
                    return update(ace);

                case Modification.Deleted:
                    if (_info == null)
                        throw new InvalidOperationException($"{GetType().Name} is not created");
                    return delete(ace);

                default:
                    throw new ArgumentException($"Unrecognized value {modification}", nameof(modification));
            }
        }

        /// <summary>
        /// Create new device in ACE
        /// </summary>
        protected virtual API_RETURN_CODES_CS create(AccessEngine ace)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Update device in ACE
        /// </summary>
        protected virtual API_RETURN_CODES_CS update(AccessEngine ace)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Delete device in ACE
        /// </summary>
        protected virtual API_RETURN_CODES_CS delete(AccessEngine ace)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Evaluated after object state has changed in ACE
        /// </summary>
        /// <param name="modification">Type of modification</param>
        protected virtual void onModified(Modification modification)
        {
            Modified.Raise(this, modification);
        }


        /// <summary>
        /// Check if object is initialized (created in ACE)
        /// </summary>
        protected void checkInitialized()
        {
            if (_info == null)
                throw new InvalidOperationException($"{GetType().Name} is not initialized (not exist in ACE)");
        }

        private static Delegate createPropertyCopyDelegate(Type trgType, Type srcType)
        {
            var srcProps = srcType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).ToDictionary(p => p.Name);
            var trgProps = trgType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).ToDictionary(p => p.Name);

            var trgParm = Expression.Parameter(trgType, "trg");
            var srcParm = Expression.Parameter(srcType, "src");
            // Only properties with the same name and the same exact type on both sides are copied.
            // Other properties are left unchanged.
            var expressions = srcProps.Keys.Intersect(trgProps.Keys).Where((p) =>
            {
                return object.Equals(srcProps[p].PropertyType, trgProps[p].PropertyType);
            }).Select<string, Expression>((p) =>
            {
                return Expression.Assign(Expression.MakeMemberAccess(trgParm, trgProps[p]), Expression.MakeMemberAccess(srcParm, srcProps[p]));
            });

            // Expression.Block rejects an empty list, so a no-op keeps pairs with no shared
            // properties valid.
            var body = Expression.Block(expressions.DefaultIfEmpty(Expression.Empty()));
            var expr = Expression.Lambda(typeof(Action<,>).MakeGenericType(trgType, srcType), body, trgParm, srcParm);

            return expr.Compile();
        }
    }

    /// <summary>
    /// Abstract AceObject.
    /// This class is a base to implement AceObject
    /// </summary>
    internal abstract class AceObject<T> : AceObject
    {
        /// <summary>
        /// Abstract AceObject constructor
        /// </summary>
        /// <param name="model">Owner object model</param>
        protected AceObject(AceObjectModel model, T info)
            : base(model, info)
        {
        }

        /// <summary>
        /// Abstract AceObject constructor
        /// </summary>
        /// <param name="model">Owner object model</param>
        protected AceObject(AceObjectModel model)
            : base(model, typeof(T))
        {
        }
    }
}
