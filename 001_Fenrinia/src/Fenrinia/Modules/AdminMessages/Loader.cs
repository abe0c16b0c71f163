/*
 * Requests one admin message from the web API, using a path built from the id given to the
 * constructor, and reports true once the request finishes.
 */
namespace Fenrinia.Modules.AdminMessages
{
    using System.Threading.Tasks;
    using Fenrinia.Core;

    public class Loader
    {
        private int Id;

        public Loader(int id)
        {
            Id = id;
        }

        /// <summary>
        /// The awaited request's result is not read here, so the returned true only signals
        /// completion.
        /// </summary>
        public async Task<bool> Load(DataBag bag)
        {
            await Task.FromResult(true);

            var r = new WebApiGet<Raw>("api/admin-messages/" + Id);

            await r.Load();

            return true;
        }
    }
}
