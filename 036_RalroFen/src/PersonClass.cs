/*
 * Represents a person class node in the object tree, exposing its name, identifier, department and
 * type straight from the node's DrarerexParams and packaging them as BISParms.
 */
using RalroFen.Infrastructure;
using static RalroFen.ACE.AceAPI;

namespace RalroFen
{
    [DRAREREX.Runtime.IntellectObject("RALROFEN_PERSON_CLASS")]
    class PersonClass : AceTreeBase
    {
        #region Constructors

        internal PersonClass(DRAREREX.Misc.Msg parms)
            : base(parms)
        {
        }

        #endregion Constructors

        #region Properties & indexers

        protected override bool IsStateful => false;

        /// <summary>
        /// Each property re-reads DrarerexParams on every access, so values follow parameter
        /// updates without caching.
        /// </summary>
        internal string ObjectName => DrarerexParams.GetObjectName();
        internal string Id => DrarerexParams.GetBisId();
        internal string DepartmentId => DrarerexParams.GetDepartmentId();
        internal string BaseClass => DrarerexParams.GetBisType();

        #endregion Properties & indexers

        #region Methods

/// <summary>
/// Параметры объекта - установлены в истинные после конструктора
/// </summary>
/// <returns>Параметры объекта</returns>
internal Infrastructure.BISParms GetClassParam()
{
    var drarerexParams = DrarerexParams;

    // ClassBase takes the same GetBisType value that BaseClass exposes; a new object is built on
    // every call.
    return new Infrastructure.BISParms
    {
        ClassId = drarerexParams.GetBisId(),
        ClassName = drarerexParams.GetBisName(),
        ClassBase = drarerexParams.GetBisType()
    };
}

#endregion Methods
    }
}
