using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Log
{
	interface ILineLogInfo
	{
		/// <summary>
		/// Nazwa do wyswietlenia jako Linia Telefoniczna
		/// </summary>
		string Comment { get; }

		/// <summary>
		/// Indeks wprowadzony przez użytkownika.
		/// </summary>
		int? Id { get; }

		/// <summary>
		/// Numer linii telefonicznej
		/// </summary>
		string Number { get; }

		/// <summary>
		/// Only a flag here; its meaning depends on the implementation.
		/// </summary>
		bool RecAccess { get; }
	}
}
