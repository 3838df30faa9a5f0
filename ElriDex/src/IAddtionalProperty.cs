/*
 * Contract for an extra property panel that is loaded by type and ID string, then supplies a view,
 * script, loading text and view model.
 */
using ElriDex.Enums;
using System;

namespace ElriDex
{
    public interface IAddtionalProperty
    {
        void Load(Type typeObject,string ID);
        string GetPropertyName();
        string PartialView();
        string JavaScriptFunction();
        string LoadingText();
        string Async();
        Guid FormID { get; set; }
        Module Module { get; }
        object ViewModel { get; }
    }
}
