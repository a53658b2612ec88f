/*
 * Declares a hook that receives an NPOI spreadsheet cell along with a database field and entity.
 */
using System;
using BansheeGz.BGDatabase;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BansheeGz.BGDatabase.Editor
{
    public interface BGExcelCellWriteProcessor
    {
        /// <summary>
        /// Returns nothing, so any effect must happen through the passed objects.
        /// </summary>
        void OnWrite(ICell cell, BGField field, BGEntity entity);
    }
}
