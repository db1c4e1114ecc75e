/*
 * Runs every derived Revit command through one template: Execute stores the command data, active
 * UI document and its Document in fields, asks CmdCanExecute, and only on true calls
 * CmdExecuteBefore then CmdExecute. A false check still returns Succeeded. Any exception is shown
 * in a dialog, copied to message and returns Failed. CmdExecuteEnd then always runs, and the
 * document fields are cleared after it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace PCBIM.Cmd
{
    abstract class CmdBase : IExternalCommand
    {
        /// <summary>
        /// Unlike the two document fields, this one is not reset in the finally block, so it keeps
        /// the last command's data after Execute returns.
        /// </summary>
        protected ExternalCommandData _commandData = null;
        protected UIDocument _uiDocument = null;
        protected Document _document = null;

        public abstract string CommandName
        {
            get;
        }

        protected abstract void CmdExecute();

        protected abstract void CmdExecuteEnd();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                _commandData = commandData;
                _uiDocument = commandData.Application.ActiveUIDocument;
                _document = commandData.Application.ActiveUIDocument.Document;
                if (CmdCanExecute())
                {
                    CmdExecuteBefore();
                    CmdExecute();
                }
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Revit", ex.Message);
                message = ex.Message;
                return Result.Failed;
            }
            finally
            {
                try
                {
                    CmdExecuteEnd();
                }
                catch (Exception endEx)
                {
                    message = endEx.Message;
                }
                finally
                {
                    _uiDocument = null;
                    _document = null;
                }
            }
        }

        protected virtual bool CmdCanExecute()
        {
            return true;
        }

        protected virtual void CmdExecuteBefore()
        {
        }
    }
}
