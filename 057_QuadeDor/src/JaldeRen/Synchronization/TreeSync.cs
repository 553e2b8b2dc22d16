using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DRAREREX.Misc;

namespace JaldeRen.Synchronization
{
    /// <summary>
    /// Flag values are bit positions so they can be combined; IdIncrementOnly uses 16 and stays
    /// outside Full, so it must be added explicitly.
    /// </summary>
    [Flags]
    internal enum SyncFlags
    {
        /// <summary>
        /// Sterge obiectele din arborele comparat care lipsesc in ierarhia de invatare.
        /// </summary>
        DeleteUnnecessary = 1, 
        /// <summary>
        /// Actualizeaza obiectele existente.
        /// </summary>
        UpdateExisting = 2,
        /// <summary>
        /// Creaza obiectele noi in arborele comparat.
        /// </summary>
        CreateNew = 4,
        /// <summary>
        /// Executa toate trei operatii.
        /// </summary>
        Full = DeleteUnnecessary | UpdateExisting | CreateNew,
        /// <summary>
        /// Numerotarea obiectelor noi se va face doar dupa cea mai mare numarul.
        /// </summary>
        IdIncrementOnly = 16,
    }

    /// <summary>
    /// Clasa principala de sincronizare via arbore de tipuri. 
    /// </summary>
    /// <typeparam name="T">Tipul obiectelor din arborele de tipuri.</typeparam>
    /// <typeparam name="S">Tipul obiectelor cu care se se egalizeaza arborele.</typeparam>
    /// <remarks>
    /// Procedura de sincronizare foloseste un model de egalizare a obiectelor din doua ierarhii. Ierarhia de invatare, descrisa printr-o ierarhie de tipuri, 
    /// in care obiectele sunt de tipul T impreuna cu obiectele ierarhiei care trebuie sa se egalizeze, reprezentata de alt arbore de obiecte, a caror tipuri
    /// sunt descrise de S. Ca structura a celor doua arbore este aceiasi.Procesul sincronizarii consta in stergerea, reactualizarea, crearea noilor obiecte astfel
    /// incit sa rezulte o egalitate intre arbori pe baza unei reguli de egalitate pentru tipul T.
    /// </remarks>
    internal static class TreeSync<T, S> where T : TreeBase where S : class
    {
        /// <summary>
        /// Characters rejected in any property key or value before a message is built.
        /// </summary>
        static readonly char[] RESTRICTED_CHARACTERS = new char[] { '<', '>', '|' };

        static bool hasRestrictedCharacrters(object obj)
        {
            // Non-string values are checked through their ToString text; obj must not be null,
            // which is why null values are tested first by the caller.
            return (obj as string ?? obj.ToString()).IndexOfAny(RESTRICTED_CHARACTERS) != -1;
        }

        /// <summary>
        /// Metoda principala care sincronizeaza doua ierarhii, descriza prin structura arborelui de tipuri.
        /// </summary>
        /// <param name="typeTree">Arborele de tipuri.</param>
        /// <param name="rootLeftObject">Radacina arborelui comparat.</param>
        /// <param name="rootRightObject">Radacina arborelui de invatare.</param>
        /// <param name="syncFlags">Flaguri care descriu regilile de sincronizare.</param>
        /// <returns>Lista de mesaje care ar egaliza obiectele din cei doi arborii.</returns>
        internal static List<Msg> Sync(TypeTreeElement typeTree, T rootLeftObject, ISyncObject<T, S> rootRightObject, SyncFlags syncFlags)
        {
            // The root pair must be valid and share a CoreType, or the constructor throws before
            // any layer is examined.
            var rootItermediate = new IntermediateObject(rootLeftObject, rootRightObject);
            // The whole tree is flattened into one list before any message is built, so deferred
            // references can resolve ids assigned anywhere in the tree.
            var topIntermediateLayer = typeCascade(rootItermediate, typeTree, rootLeftObject, rootRightObject, syncFlags.HasFlag(SyncFlags.IdIncrementOnly));

            var msgQueue = new List<Msg>();

            // Deletes come first, then updates, then creates; the list order is the order in which
            // messages should be applied.
            if (syncFlags.HasFlag(SyncFlags.DeleteUnnecessary))
            {
                msgQueue.AddRange(
                    topIntermediateLayer
                        .Where(i => i.TreeStatus == IntermediateObject.Status.LeftOnly)
                        .Select(o => CoreMessageHelper.GetDeleteObjectMessage(o.CoreType, o.AssignedId))
                  );
            }

            if (syncFlags.HasFlag(SyncFlags.UpdateExisting))
                foreach (var objectToUpdate in topIntermediateLayer
                    .Where(i => i.TreeStatus == IntermediateObject.Status.Both)
                    .ToList())
                {
                    // Props are computed even when nothing changed, so an update with a restricted
                    // character throws here.
                    var updateProps = getObjProps(objectToUpdate, topIntermediateLayer);

                    // An update is sent only if some property is missing on the left or its text
                    // differs; properties present only on the left are never removed.
                    if (updateProps.Any(p => !objectToUpdate.Left.DrarerexParams.ContainsParam(p.Key) || objectToUpdate.Left.DrarerexParams.GetParam(p.Key) != p.Value.ToString()))
                        msgQueue.Add(CoreMessageHelper.GetUpdateObjectMessage(objectToUpdate.CoreType, objectToUpdate.AssignedId, updateProps));
                }

            // Create messages follow the flattened order, so each parent is created before its
            // children.
            if (syncFlags.HasFlag(SyncFlags.CreateNew))
                msgQueue.AddRange(
                    topIntermediateLayer
                        .Where(i => i.TreeStatus == IntermediateObject.Status.RightOnly)
                        .Select(o => CoreMessageHelper.GetCreateObjectMessage(o.CoreType, o.AssignedId, o.AssignedParentId, getObjProps(o, topIntermediateLayer)))
                  );

            return msgQueue;
        }

        /// <summary>
        /// Clasa intermediara care descrie corespondenta dintre obiectele din ierarhiileee comparate.
        /// </summary>
        internal sealed class IntermediateObject
        {
            /// <summary>
            /// Describes on which side of the comparison an object exists.
            /// </summary>
            internal enum Status
            {
                /// <summary>
                /// Are loc in cazul cind un element lipseaste in ierarhie de invatare.
                /// </summary>
                LeftOnly,
                /// <summary>
                /// Are loc in cazul cind un element lipseaste in ierarhie comparata.
                /// </summary>
                RightOnly,
                /// <summary>
                /// Are loc in cazul cind elementul este prezent in ambele ierarhii.
                /// </summary>
                Both,
            }

            /// <summary>
            /// Always equal on both sides of a pair; the constructors enforce it.
            /// </summary>
            internal readonly string CoreType;
            /// <summary>
            /// Obiectul comparat.
            /// </summary>
            internal readonly T Left;
            /// <summary>
            /// Obiectul din ierarhia de invatare.
            /// </summary>
            internal readonly ISyncObject<T, S> Right;
            /// <summary>
            /// Statutul cu privire la ierarhii.
            /// </summary>
            internal readonly Status TreeStatus;
            /// <summary>
            /// Id-ul care se ii se asigneazza obiectului din ierarhia de invatare.
            /// </summary>
            internal readonly string AssignedId;
            /// <summary>
            /// IdCore-ul parintelui.
            /// </summary>
            internal readonly string AssignedParentId;

            /// <summary>
            /// Counstructor de copiere.
            /// </summary>
            /// <param name="left">Obiectul comparat.</param>
            /// <param name="right">Obiectul cu care se se compeara.</param>
            internal IntermediateObject(T left, ISyncObject<T, S> right)
            {
                // Both sides are validated so that a pair never mixes types or holds a null.
                if (left == null || string.IsNullOrWhiteSpace(left.CoreType))
                    throw new ArgumentException(string.Format("Synchronization error: Bad left object of pair detected"));
                if (right == null || string.IsNullOrWhiteSpace(right.CoreType))
                    throw new ArgumentException(string.Format("Synchronization error: Bad right object of pair detected"));
                if (left.CoreType != right.CoreType)
                    throw new ArgumentException(string.Format("Synchronization error: Different left/right coreType: '{0}'/'{1}'", left.CoreType, right.CoreType));

                var parentLeft = left.GetParent<T>();

                this.CoreType = left.CoreType;
                this.Left = left;
                this.Right = right;
                this.TreeStatus = Status.Both;
                // A paired object keeps its existing id rather than getting a new one.
                this.AssignedId = left.CoreId;
                // The root has no parent, so its parent id is null.
                this.AssignedParentId = parentLeft == null ? null : parentLeft.CoreId;
            }

            /// <summary>
            /// Construktor pentru obiectele ne pereche.
            /// </summary>
            /// <param name="right">Obiectul care nu are pereche.</param>
            /// <param name="assignedId">Id-ul care se asigneaza lui.</param>
            /// <param name="assignedParentId">Id-ul parintelui</param>
            internal IntermediateObject(ISyncObject<T, S> right, string assignedId, string assignedParentId)
            {
                // Unlike the other constructors, a null right object is not checked here and fails
                // with a NullReferenceException.
                if (string.IsNullOrWhiteSpace(right.CoreType))
                    throw new ArgumentException(string.Format("Synchronization error: Invalid right object coreType: '{0}'", right.CoreType));

                this.CoreType = right.CoreType;
                this.Left = null;
                this.Right = right;
                this.TreeStatus = Status.RightOnly;
                this.AssignedId = assignedId;
                this.AssignedParentId = assignedParentId;
            }

            /// <summary>
            /// Constructor pentru obiectul fara pereche.
            /// </summary>
            /// <param name="left">Obiectul care nu are pereche.</param>
            internal IntermediateObject(T left)
            {
                if (left == null || string.IsNullOrWhiteSpace(left.CoreType))
                    throw new ArgumentException("Synchronization error: Bad left object detected");

                // For a left-only object, GetParent must return non-null; a parentless left object
                // throws here.
                this.TreeStatus = Status.LeftOnly;
                this.CoreType = left.CoreType;
                this.AssignedId = left.CoreId;
                this.AssignedParentId = left.GetParent<T>().CoreId;
                this.Left = left;
                this.Right = null;
            }

            public override string ToString()
            {
                var debugString = new StringBuilder();
                debugString.AppendFormat("{0}, Status: {1}, ID: {2}. ", CoreType, TreeStatus, AssignedId);
                // Used in error text; a left object without a name param prints whatever GetParam
                // returns.
                debugString.Append(Left == null ? "*Left absent*" : Left.DrarerexParams.GetParam("name"));
                debugString.Append(Right == null ? "*Right absent*" : "Right present");
                return debugString.ToString();
            }
        };//IntermediateObject

        /// <summary>
        /// Metoda primitiva - sincronizeaza nivelul tipuri la un pas.
        /// </summary>
        /// <param name="intermediateParent">Obiectul intermediar care la care apartin pereche obiectului comprarat si obiectului din ierarhia de invatare.</param>
        /// <param name="parentLeft">Obiectul curent din ierarhia comprarata.</param>
        /// <param name="parentRight">Obiectul curent din ierarhia de invatare.</param>
        /// <param name="type">Tipul celor doua obiecte.</param>
        /// <param name="idIncrement"></param>
        /// <returns>Lista de obiecte perechi.</returns>
        static List<IntermediateObject> syncTypedLayer(IntermediateObject intermediateParent, T parentLeft, ISyncObject<T, S> parentRight, TypeTreeElement type, bool idIncrement)
        {
            // A left-only parent has no right children, so nothing below it is compared; its
            // descendants get no messages of their own.
            if (parentRight == null)
                return new List<IntermediateObject>();

            // A right-only parent has no left side, so every right child becomes new.
            var leftLayerObjects = parentLeft == null ? new List<T>() : parentLeft.FindAllChildren<T>(l => l.CoreType == type.CoreType, false).ToList();
            var rightLayerObjects = parentRight.Children.Where(r => r.CoreType == type.CoreType).ToList();
            // Each left child is matched against every right child of the same type through
            // LogicEquals.
            var adjacencyList = leftLayerObjects.Select(o => new { Left = o, RightList = rightLayerObjects.Where(r => r.LogicEquals(o)).ToList() }).ToList();
            // A left object matching several right objects cannot be paired unambiguously, so the
            // whole sync stops.
            var ambigiousList = adjacencyList.Where(b => b.RightList.Count > 1).ToList();
            if (ambigiousList.Count > 0)
            {
                var errorMsg = new StringBuilder("Synchronization error: Ambigous right items detected!");
                foreach (var errorPair in ambigiousList)
                    errorMsg.AppendFormat("\rFor left {0}-{1}. Count: {2}", (errorPair.Left).CoreType, errorPair.Left.CoreId, errorPair.RightList.Count);
                throw new InvalidOperationException(errorMsg.ToString());
            }
            var deletedListLeft = adjacencyList.Where(b => b.RightList.Count == 0).Select(b => b.Left);
            var handledPairs = adjacencyList.Where(b => b.RightList.Count == 1);
            // Right objects not matched to any left object become creates; a right object matched
            // by two different left objects is paired twice and not detected.
            var unhandledRightObjects = rightLayerObjects.Except(handledPairs.SelectMany(pl => pl.RightList)).ToList();

            var currentLayer = new List<IntermediateObject>(deletedListLeft.Select(el => new IntermediateObject(el)));
            currentLayer.AddRange(handledPairs.Select(po => new IntermediateObject(po.Left, po.RightList.First())));

            // Ids are numbered from 1 by default, filling gaps left by deleted objects.
            uint nextAvailableId = 1;
            if(idIncrement)
            {
                // With IdIncrementOnly, numbering starts after the largest numeric last segment;
                // e.g. children 5.1 and 5.7 give next id 5.8.
                uint maxId = 0;
                foreach (var objectInLayer in leftLayerObjects)
                {
                    var idParts = objectInLayer.CoreId.Split('.');
                    uint objId;
                    if(idParts.Length > 0 && uint.TryParse(idParts.Last(), out objId))
                        maxId = Math.Max(objId, maxId);
                }

                // If no numeric suffix is found, numbering falls back to 1.
                if (maxId != 0)
                    nextAvailableId = ++maxId;
              
            }

            var freeIds = new Queue<string>();
            // Generates candidate ids "<parentId>.<n>" and skips those already used in this layer,
            // until there is one per new object; e.g. existing 3.1 and 3.3 with two new objects
            // give 3.2 and 3.4.
            for (int i = 0; freeIds.Count < unhandledRightObjects.Count; i++)
            {
                var curentId = string.Format("{0}.{1}", intermediateParent.AssignedId, i + nextAvailableId);
                if (!leftLayerObjects.Any(o => o.CoreId == curentId))
                    freeIds.Enqueue(curentId);
            }
            // Ids are dequeued in the order of unhandledRightObjects, so new objects get ids in
            // their right-side order.
            currentLayer.AddRange(unhandledRightObjects.Select(ne => new IntermediateObject(ne, freeIds.Dequeue(), intermediateParent.AssignedId)));
            return currentLayer;
        }

        /// <summary>
        /// Metoda de sincronizare a ierarhii obiectelor.
        /// </summary>
        /// <param name="intermediateParent">Nodul radacina al perechii de arborele de sincronizare.</param>
        /// <param name="typeTree">Ierarhia de tipuri.</param>
        /// <param name="parentLeft">Obiectul din arborele comparat.</param>
        /// <param name="parentRight">Obiectul din arborele de invatare.</param>
        /// <param name="idIncrement"></param>
        /// <returns>Lista perechilor <see cref="IntermediateObject"/>.</returns>
        static List<IntermediateObject> typeCascade(IntermediateObject intermediateParent, TypeTreeElement typeTree, T parentLeft, ISyncObject<T, S> parentRight, bool idIncrement)
        {
            var currentLayers = new List<IntermediateObject>();
            // Each child type is processed in type-tree order, and every object's subtree is
            // expanded right after its layer, depth first.
            foreach (var subType in typeTree.Children)
            {
                var typedLayer = syncTypedLayer(intermediateParent, parentLeft, parentRight, subType, idIncrement);
                currentLayers.AddRange(typedLayer);
                foreach (var typedObj in typedLayer)
                    currentLayers.AddRange(typeCascade(typedObj, subType, typedObj.Left, typedObj.Right, idIncrement));
            }
            return currentLayers;
        }

        /// <summary>
        /// Metoda extrage lista proprietatilor din parrec corespunzator celor doua obiecte.
        /// </summary>
        /// <param name="intermediateObject">Perechea obiectelor.</param>
        /// <param name="allIntermediateObjects">Perechea obiectelor unui nivel.</param>
        /// <returns>Lista proprietatelor.</returns>
        /// <exception cref="InvalidOperationException">Parametraii proprietatelor nu respecta constraintele stabilitie.</exception>
        static Dictionary<string, object> getObjProps(IntermediateObject intermediateObject, IEnumerable<IntermediateObject> allIntermediateObjects)
        {
            bool isCreate = intermediateObject.TreeStatus == IntermediateObject.Status.RightOnly;//It's create msg not update

            var propMode = isCreate ? PropModes.Create : PropModes.Update;

            // Deferred props are resolved after the plain ones and override keys with the same
            // name.
            var props = intermediateObject.Right.GetProps(propMode).ToDictionary(p => p.Key, p => p.Value);

            var deferredProps = intermediateObject.Right.GetDeferredProps(propMode, s =>
            {
                // Resolves a reference to another synced element into its type and assigned id;
                // null is returned when the element is not in the flattened list.
                var deferredValue = allIntermediateObjects.FirstOrDefault(i => i.Right != null && i.Right.SyncElement != null && i.Right.SyncElement == s);
                if (deferredValue != null)
                    return Tuple.Create(deferredValue.CoreType, deferredValue.AssignedId);
                return null;
            });

            foreach (var prop in deferredProps)
                props[prop.Key] = prop.Value;

            if (isCreate)
            {
                // The name is derived from the newly assigned id, and only create messages carry
                // objname, name and _marker.
                var objName = intermediateObject.Right.CreateName(intermediateObject.AssignedId);
                if(!string.IsNullOrWhiteSpace(objName))
                {
                   // Add throws if GetProps already returned objname or name.
                   props.Add("objname", objName);
                   props.Add("name", objName);
                }
                if(!string.IsNullOrWhiteSpace(intermediateObject.Right.GetMarker()))
                    props.Add("_marker", intermediateObject.Right.GetMarker());//x.x helps validate messages manualy ;)
            }

            // A null value or a restricted character in any key or value aborts the whole sync
            // rather than dropping the property.
            var badProps = props.Where(p => hasRestrictedCharacrters(p.Key) || p.Value == null || hasRestrictedCharacrters(p.Value)).ToList();
            if (badProps.Count > 0)
            {
                var assert = new StringBuilder("Synchronization error: Bad properties detected\r");
                assert.AppendLine(intermediateObject.ToString());
                foreach (var bp in badProps)
                {
                    string value = "*null*";
                    if (bp.Value != null)
                        if (bp.Value is string)
                            value = bp.Value as string;
                        else
                            value = bp.Value.ToString();
                    // Values longer than 100 characters are cut in the error text to keep it
                    // readable.
                    if (value.Length > 100)
                        value = value.Substring(0, 100) + "...";
                    assert.AppendLine(string.Format("Prop: Key: {0}, Value: {1}", bp.Key, value));
                }
                throw new InvalidOperationException(assert.ToString());
            }
            return props;
        }

    }
}
