/*
 * Internal record contract extending IObjectRecord with a backing DataRow, a long record id, a
 * field setter, a persisting flag and an attached object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Velneto.RetailPlatform.CommonDefs;
using System.Data;

namespace Velneto.RetailPlatform.ObjectServices
{
    internal interface IObjectRecordADO : IObjectRecord
    {
        DataRow Row { get; }

        String Name { get; }

        long RecordId { get; }

        void SetField(string fieldName, object val);

        /// <summary>
        /// Being a HashSet, each field name appears at most once.
        /// </summary>
        HashSet<string> DirtyFields { get; }

        bool Persisting { get; set; }

        Object Obj { get; set; }
    }
}
