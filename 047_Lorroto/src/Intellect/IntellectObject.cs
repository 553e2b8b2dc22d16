/*
 * Base for objects that move their attribute-tagged members to and from messages by reflection.
 * InitParams reads values out of a Msg into each instance property and field that carries
 * IntellectObjectParamAttribute. GetParams collects those same members into a name-to-value
 * dictionary, and GetCreateObjectMessage passes that dictionary, with IntellectType and
 * IntellectId, to CoreMessageHelper.
 */
using System;
using DRAREREX.Misc;
using JaldeRen;
using System.Collections.Generic;
using System.Reflection;

namespace Lorroto.Intellect {

	public abstract class IntellectObject {

		/// <summary>
		/// Covers instance members of any visibility; static members are skipped.
		/// </summary>
		private const BindingFlags BINDING = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		
		public string IntellectId { get; set;}

		public string IntellectType { get; set;}

		internal Msg GetCreateObjectMessage(String parentId) {
			return CoreMessageHelper.GetCreateObjectMessage(IntellectType, IntellectId, parentId, GetParams());
		}
		
		public virtual void InitParams(Msg message) {
			// логика такова: сначала перебираем все объекты класса
			// из тех которые ссылаются на объекты интеллекта выбираем те, для которых заданы параметры
			// а потом уже пытаемся найти - есть ли такие параметры в сообщении
			// если есть - формируем параметры объекта

			foreach(PropertyInfo prop in this.GetType().GetProperties(BINDING)) {
				// Only the first matching attribute is read, so a second one on the same member
				// has no effect.
				Object[] attributes = prop.GetCustomAttributes(typeof(IntellectObjectParamAttribute), true);
				if (attributes.Length > 0) {
					String paramName = ((IntellectObjectParamAttribute) attributes[0]).IntellectParamName;
					IntellectObjectParamType paramType = ((IntellectObjectParamAttribute) attributes[0]).IntellectParamType;

					// Int params go through GetParamAsInt32 and all others through GetParam. Each
					// tagged member is assigned whatever that call returns, and unlike GetParams
					// there is no blank-name skip here.
					prop.SetValue(this,
					              paramType == IntellectObjectParamType.Int? (Object) message.GetParamAsInt32(paramName) : (Object) message.GetParam(paramName),
					              null
					);
					
				}
			}
			foreach(FieldInfo field in this.GetType().GetFields(BINDING)) {
				Object[] attributes = field.GetCustomAttributes(typeof(IntellectObjectParamAttribute), true);
				if (attributes.Length > 0) {
					String paramName = ((IntellectObjectParamAttribute) attributes[0]).IntellectParamName;
					IntellectObjectParamType paramType = ((IntellectObjectParamAttribute) attributes[0]).IntellectParamType;

					field.SetValue(this,
					               paramType == IntellectObjectParamType.Int? (Object) message.GetParamAsInt32(paramName) : (Object) message.GetParam(paramName)
					               );
					
				}
			}
		}
		
		public virtual System.Collections.Generic.Dictionary<string, Object> GetParams() {
			Dictionary<string, Object> objectParams = new Dictionary<string, object>();
			
			foreach(PropertyInfo prop in this.GetType().GetProperties(BINDING)) {
				Object[] attributes = prop.GetCustomAttributes(typeof(IntellectObjectParamAttribute), true);
				if (attributes.Length > 0) {
					String paramName = ((IntellectObjectParamAttribute) attributes[0]).IntellectParamName;
					// Members whose attribute has a null, empty or whitespace name are left out of
					// the result.
					if (String.IsNullOrWhiteSpace(paramName)) continue;
					
					objectParams[paramName] = prop.GetValue(this, null);
				}
			}

			// Properties are read before fields, so if a field uses the same name as a property,
			// the field's value overwrites the property's in the dictionary.
			foreach(FieldInfo field in this.GetType().GetFields(BINDING)) {
				Object[] attributes = field.GetCustomAttributes(typeof(IntellectObjectParamAttribute), true);
				if (attributes.Length > 0) {
					String paramName = ((IntellectObjectParamAttribute) attributes[0]).IntellectParamName;
					if (String.IsNullOrWhiteSpace(paramName)) continue;
					objectParams[paramName] = field.GetValue(this);
					
				}
			}
			return objectParams;
		}
	}
}
